// Replacement for UnityEngine.UI.Extensions.ScrollSnap (outside code, written anew from its
// caller): a page is one child of its ScrollRect's content.
namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnap : MonoBehaviour
    {
        /// <summary>
        /// Moves the content so that the page shows; pages past the ends are held to them.
        /// </summary>
        public void ChangePage(int page)
        {
            ScrollRect scroll = GetComponent<ScrollRect>();
            int pages = scroll.content.childCount;
            scroll.horizontalNormalizedPosition = pages > 1 ? (float)Mathf.Clamp(page, 0, pages - 1) / (pages - 1) : 0;
        }
    }
}
