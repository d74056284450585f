// Stand-in for UniRx.Triggers' ObservableTrigger2DTrigger: the engine's OnTriggerEnter2D/Exit2D messages as observables.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    /// <summary>
    /// Internal here, unlike UniRx, where this trigger class is public and also offers
    /// OnTriggerStay2D.
    /// </summary>
    internal class ObservableTrigger2DTrigger : MonoBehaviour
    {
        private Subject<Collider2D> _onTriggerEnter2D;
        private Subject<Collider2D> _onTriggerExit2D;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (_onTriggerEnter2D != null)
                _onTriggerEnter2D.OnNext(other);
        }

        public IObservable<Collider2D> OnTriggerEnter2DAsObservable()
        {
            return _onTriggerEnter2D ?? (_onTriggerEnter2D = new Subject<Collider2D>());
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (_onTriggerExit2D != null)
                _onTriggerExit2D.OnNext(other);
        }

        public IObservable<Collider2D> OnTriggerExit2DAsObservable()
        {
            return _onTriggerExit2D ?? (_onTriggerExit2D = new Subject<Collider2D>());
        }

        private void OnDestroy()
        {
            if (_onTriggerEnter2D != null)
                _onTriggerEnter2D.OnCompleted();
            if (_onTriggerExit2D != null)
                _onTriggerExit2D.OnCompleted();
        }
    }
}
