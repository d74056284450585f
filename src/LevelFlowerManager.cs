/*
 * Pools flower objects for levels. GenerateFlower reuses an inactive flower or instantiates a new
 * one from Resources, gives it a random sprite, then places and orients it. Clear destroys every
 * pooled flower and empties the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelFlowerManager : SingletonTemplate<LevelFlowerManager> {

    private List<Sprite> _spriteList = new List<Sprite>();

    private List<Flower> _flowerList = new List<Flower>();

    public void Clear() {
        for (int i = 0; i < _flowerList.Count; i++) {
            GameObject.Destroy(_flowerList[i].gameObject);
        }
        _flowerList = new List<Flower>();
    }

    public Flower GenerateFlower(Vector2 pos, Vector2 dir) {
        // Sprites load on first use; indexes 1 to 3 give three sprites.
        if (_spriteList.Count == 0) LoadSprites();
        var index = UnityEngine.Random.Range(0, _spriteList.Count);
        var flower = GetFlower();
        flower.SRenderer.sprite = _spriteList[index];
        flower.transform.position = pos;
        // Points the flower's local Y axis along dir.
        flower.transform.up = dir;
        return flower;
    }

    private void LoadSprites() {
        for (int i = 1; i < 4; i++) {
            _spriteList.Add(Resources.Load<Sprite>("Sprite/flower_" + i));
        }
    }

    private Flower GetFlower() {
        var count = _flowerList.Count;
        Flower f = null;
        for (int i = 0; i < count; i++) {
            var ff = _flowerList[i];
            // An inactive flower is treated as free and is reactivated here.
            if (!ff.gameObject.activeSelf) {
                f = ff;
                f.gameObject.SetActive(true);
                break;
            }
        }

        if (f == null) {
            var go = Resources.Load<Flower>("Level/Flower");
            f = GameObject.Instantiate(go);
            _flowerList.Add(f);
        }

        return f;
    }
}
