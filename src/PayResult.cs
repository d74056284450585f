/*
 * Receives debug messages sent from the Android side and writes them to the Unity log.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PayResult : SingletonBehaviour<PayResult>
{
    public void AndroidDebug(string msg)
    {
        Debug.Log(msg);
    }
}
