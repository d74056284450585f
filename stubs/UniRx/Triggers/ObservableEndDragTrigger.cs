// Stand-in for UniRx.Triggers' ObservableEndDragTrigger: the event system's OnEndDrag as an observable.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>
    /// Internal here, unlike UniRx, where this trigger class is public.
    /// </summary>
    internal class ObservableEndDragTrigger : MonoBehaviour, IEndDragHandler
    {
        private Subject<PointerEventData> _onEndDrag;

        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            if (_onEndDrag != null)
                _onEndDrag.OnNext(eventData);
        }

        public IObservable<PointerEventData> OnEndDragAsObservable()
        {
            return _onEndDrag ?? (_onEndDrag = new Subject<PointerEventData>());
        }

        private void OnDestroy()
        {
            if (_onEndDrag != null)
                _onEndDrag.OnCompleted();
        }
    }
}
