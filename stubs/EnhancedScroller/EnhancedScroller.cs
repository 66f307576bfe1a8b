// Stand-in for EnhancedUI.EnhancedScroller (a recycling list view for Unity UI, in the variant whose cell views are an
// interface): ReloadData asks its delegate for the count, the sizes and a cell view per row, and lays every cell out
// from the top under the scroll content (no recycling: every cell exists); a new Delegate is loaded on the next Update. Written for this project.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerCellView
    {
        string cellIdentifier { get; set; }
        int cellIndex { get; set; }
        int dataIndex { get; set; }
        bool active { get; set; }
        void RefreshCellView();
    }

    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum ScrollbarVisibilityEnum { OnlyIfNeeded = 0, Always = 1, Never = 2 }

        public ScrollbarVisibilityEnum ScrollbarVisibility { get; set; }
        // a new delegate's rows are loaded on the next Update, unless ReloadData comes first
        public IEnhancedScrollerDelegate Delegate { get { return _delegate; } set { _delegate = value; reloadData = true; } }

        IEnhancedScrollerDelegate _delegate;
        bool reloadData;
        readonly List<IEnhancedScrollerCellView> cells = new List<IEnhancedScrollerCellView>();
        RectTransform container;

        void Update()
        {
            if (reloadData) ReloadData();
        }

        RectTransform Container
        {
            get
            {
                if (container != null) return container;
                var scrollRect = GetComponent<ScrollRect>();
                if (scrollRect != null && scrollRect.content != null) return container = scrollRect.content;
                var go = new GameObject("Container");
                go.AddComponent<RectTransform>();
                container = (RectTransform)go.transform;
                container.SetParent(transform, false);
                container.pivot = new Vector2(0.5f, 1f);
                var view = transform as RectTransform;
                if (view != null) container.localPosition = new Vector3(0f, view.rect.yMax, 0f);
                if (scrollRect != null) scrollRect.content = container;
                return container;
            }
        }

        public IEnhancedScrollerCellView GetCellView(IEnhancedScrollerCellView cellPrefab)
        {
            var prefab = (Component)cellPrefab;
            var go = Instantiate(prefab.gameObject, Container);
            if (!go.activeSelf) go.SetActive(true);
            var view = (IEnhancedScrollerCellView)go.GetComponent(prefab.GetType());
            view.cellIdentifier = cellPrefab.cellIdentifier;
            return view;
        }

        public void ReloadData(float scrollPositionFactor = 0f)
        {
            reloadData = false;
            ClearAll();
            if (Delegate == null) return;
            var content = Container;
            int count = Delegate.GetNumberOfCells(this);
            float offset = 0f;
            for (int i = 0; i < count; i++)
            {
                float size = Delegate.GetCellViewSize(this, i);
                var view = Delegate.GetCellView(this, i, i);
                if (view == null) continue;
                view.dataIndex = i;
                view.cellIndex = i;
                view.active = true;
                var rt = ((Component)view).transform as RectTransform;
                if (rt != null)
                {
                    rt.SetParent(content, false);
                    rt.SetAsLastSibling();
                    rt.pivot = new Vector2(rt.pivot.x, 1f);
                    rt.sizeDelta = new Vector2(rt.sizeDelta.x, size);
                    rt.localPosition = new Vector3(rt.localPosition.x, -offset, rt.localPosition.z);
                }
                cells.Add(view);
                offset += size;
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, offset);
            var scrollRect = GetComponent<ScrollRect>();
            if (scrollRect != null) scrollRect.verticalNormalizedPosition = 1f - scrollPositionFactor;
        }

        public void ClearAll()
        {
            foreach (var view in cells)
            {
                var c = view as Component;
                if (c == null) continue;
                view.active = false;
                c.gameObject.SetActive(false);
                Destroy(c.gameObject);
            }
            cells.Clear();
        }
    }
}
