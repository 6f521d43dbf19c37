// Stand-in for Unity UI Extensions (ScrollSnapBase): a scroll view that snaps to pages (the children
// of its screens container); the container moves toward the current page each frame.
namespace UnityEngine.UI.Extensions
{
    public abstract class ScrollSnapBase : MonoBehaviour
    {
        /// <summary>Speed of the move toward the selected page, as in the original's inspector.</summary>
        public float transitionSpeed = 7.5f;

        public RectTransform _screensContainer;
        public int _screens = 1;
        public int _currentPage;

        private bool moving;
        private Vector3 target;

        public int CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; }
        }

        protected virtual void Awake()
        {
            if (_screensContainer == null && transform.childCount > 0)
            {
                _screensContainer = transform.GetChild(0) as RectTransform;
            }
            UpdateScreenCount();
        }

        /// <summary>The size of one page: the size of the view that holds the container.</summary>
        protected Vector2 PageSize
        {
            get
            {
                RectTransform view = transform as RectTransform;
                return view == null ? Vector2.zero : view.rect.size;
            }
        }

        /// <summary>The container position that shows the given page.</summary>
        public abstract void GetPositionforPage(int page, ref Vector3 target);

        /// <summary>Moves to the page over the next frames.</summary>
        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex > _screens - 1 || _screensContainer == null)
            {
                return;
            }
            _currentPage = screenIndex;
            target = _screensContainer.localPosition;
            GetPositionforPage(screenIndex, ref target);
            moving = true;
            ScreenChange();
        }

        /// <summary>Called when the selected page changed.</summary>
        public void ScreenChange()
        {
        }

        protected void AddScreen(GameObject page, bool worldPositionStays)
        {
            if (_screensContainer == null)
            {
                return;
            }
            page.transform.SetParent(_screensContainer, worldPositionStays);
            UpdateScreenCount();
        }

        private void UpdateScreenCount()
        {
            _screens = _screensContainer == null ? 1 : Mathf.Max(1, _screensContainer.childCount);
        }

        private void Update()
        {
            if (!moving || _screensContainer == null)
            {
                return;
            }
            Vector3 position = Vector3.Lerp(_screensContainer.localPosition, target, transitionSpeed * Time.deltaTime);
            if ((position - target).sqrMagnitude < 0.01f)
            {
                position = target;
                moving = false;
            }
            _screensContainer.localPosition = position;
        }
    }
}
