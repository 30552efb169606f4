// Stand-in for UnityEngine.UI.Extensions.ScrollSnap: a horizontal list that shows one item (a child of its ScrollRect's content) a page.

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnap : MonoBehaviour
    {
        public delegate void PageSnapChange(int page);
        public event PageSnapChange onPageChange;

        [System.NonSerialized] private int _page;

        private RectTransform Content => GetComponent<ScrollRect>().content;

        private int ItemCount => Content != null ? Content.childCount : 0;

        // A page is as large as the list's own rect (the whole screen width when the host gives it no size).
        private Vector2 PageSize
        {
            get
            {
                var rt = transform as RectTransform;
                Vector2 size = rt != null ? rt.sizeDelta : Vector2.zero;
                return new Vector2(size.x > 0f ? size.x : Screen.width, size.y);
            }
        }

        // Moves to the page (kept within the items) and raises onPageChange with it; the move is immediate either way.
        public void ChangePage(int page, bool smooth = true)
        {
            _page = Mathf.Clamp(page, 0, Mathf.Max(0, ItemCount - 1));
            ShowPage();
            onPageChange?.Invoke(_page);
        }

        // Each item gets the size of one page.
        public void UpdateListItemsSize()
        {
            if (Content == null) return;
            foreach (Transform item in Content)
                if (item is RectTransform rt) rt.sizeDelta = PageSize;
        }

        // Items side by side, one a page; the content is as wide as all of them and keeps the current page in view.
        public void UpdateListItemPositions()
        {
            if (Content == null) return;
            float w = PageSize.x;
            int i = 0;
            foreach (Transform item in Content)
                item.localPosition = new Vector3(w * i++, 0f, item.localPosition.z);
            Content.sizeDelta = new Vector2(w * i, PageSize.y);
            _page = Mathf.Clamp(_page, 0, Mathf.Max(0, i - 1));
            ShowPage();
        }

        private void ShowPage()
        {
            if (Content != null) Content.localPosition = new Vector3(-PageSize.x * _page, Content.localPosition.y, Content.localPosition.z);
        }
    }
}
