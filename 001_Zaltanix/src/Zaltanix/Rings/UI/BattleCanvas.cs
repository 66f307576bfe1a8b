/*
 * Hosts pooled battle UI widgets on one canvas: Load takes a widget from the pool and parents it
 * here, and the two unload methods hand it back to the pool.
 */
using Zaltanix.Rings.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class BattleCanvas : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the most recently awoken canvas is the one reachable statically.
        /// </summary>
        public static BattleCanvas _instance;

        [SerializeField] private WidgetsPool widgetsPool;
        [SerializeField] private Canvas canvas;

        private void Awake()
        {        
            _instance = this;
        }
        
        public T Load<T>() where T : UIWidget
        {
            var widget = widgetsPool.Load<T>();
            // Passing true keeps the world position during reparenting; the scale is then reset to
            // one so the widget matches the canvas.
            widget.gameObject.transform.SetParent(canvas.transform,true);
            widget.canvas = canvas;
            widget.transform.localScale = Vector3.one;
            return widget;
        }

        public void Unload<T>(T go) where T : UIWidget
        {
            widgetsPool.Unload(go);        
        }

        public void UnloadAndDestroy<T>(T go) where T : UIWidget
        {
            widgetsPool.UnloadAndDestroy(go);
        }
    }
}
