/*
 * Wraps a ScrollRect with horizontal scroll helpers and a movement notification. Awake caches
 * components and makes its own Image fully transparent, and Start removes the content's Image and
 * CanvasRenderer. Each LateUpdate advances any pending lerp toward its target. It then compares
 * the content's world position with the previous frame to set isScrolling and raise the static
 * ScrollMovedEvent. GetScrollPositionForChild turns a child's layout position into the normalized
 * position used by both instant and lerped scrolling.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class ScrollRectController : MonoBehaviour {

	public ScrollRect scrollRect;
	[HideInInspector]
	public RectTransform rectTransform;
	/// <summary>
	/// Filled by GetCorners on first use and only refreshed when recalculate is passed, so
	/// IsItemVisible compares against the view's corners from that first call.
	/// </summary>
	private Vector3[] worldCorners;

	public delegate void ScrollRectEventHandler();

	// Declare the event using the delegate
	public static event ScrollRectEventHandler ScrollMovedEvent;

	/// <summary>
	/// Static, so every subscriber hears movement from any controller instance; the null check
	/// skips the call when nobody has subscribed.
	/// </summary>
	public static void FireScrollMovedEvent() {
		if(ScrollMovedEvent != null) {
			ScrollMovedEvent();
		}
	}

	private void Awake()
	{
		scrollRect = GetComponent<ScrollRect>();
		rectTransform = GetComponent<RectTransform>();
		GetComponent<Image>().color = new Color(0,0,0,0);
	}

	void Start() {
		Destroy(scrollRect.content.GetComponent<Image>());
		Destroy(scrollRect.content.GetComponent<CanvasRenderer>());

	}

	private Vector3 contentPosition = Vector3.zero;

	public bool isScrolling;

	void LateUpdate() {
		if(scrollToTargetPosition) {
			// Each frame closes a 6*deltaTime share of the remaining gap, about 10% at 60 fps, and
			// stops once within 0.01.
			scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, scrollTargetPosition, 6*Time.deltaTime);
			if(Mathf.Abs(scrollRect.horizontalNormalizedPosition - scrollTargetPosition) < 0.01f) {
				scrollToTargetPosition = false;
			}
		}
		// True on any frame the content moved, whether from dragging, inertia or the lerp above.
		isScrolling = contentPosition != scrollRect.content.position;
		if(isScrolling) {
			contentPosition = scrollRect.content.position;
			FireScrollMovedEvent();
		}

	}

	//returns cached corners
	Vector3[] GetCorners(bool recalculate = false) {
		if(recalculate || worldCorners == null) {
			worldCorners = new Vector3[4];
			rectTransform.GetWorldCorners(worldCorners);
		}
		return worldCorners;
	}

	void ScrollHorizontalTo(float to) {
		scrollRect.horizontalNormalizedPosition = to;
	}

	float GetScrollPositionForChild(RectTransform childRect, bool closestVisible = false) {
		//normalized postion = (childposition - scrollcontroller_width/2)/(content_width - container_width)
		float scale = scrollRect.content.transform.localScale.x;
		Vector3[] corners = new Vector3[4];
		rectTransform.GetLocalCorners(corners);
		float width = corners[2].x-corners[0].x;
		
		Vector3[] contentCorners = new Vector3[4];
		scrollRect.content.GetLocalCorners(contentCorners);
		float contentWidth = contentCorners[2].x-contentCorners[0].x;
		
		Vector3[] childCorners = new Vector3[4];
		childRect.GetLocalCorners(childCorners);
		float childWidth = childCorners[2].x-childCorners[0].x;
		
		// Centre of the child in content space, allowing for its pivot: x 500, width 200 and pivot
		// 0 give 600. Example: scale 1, view 1000, content 4000 and centre 2000 give
		// (2000-500)/3000 = 0.5.
		float childPosition = childRect.localPosition.x+childWidth*(0.5f-childRect.pivot.x);
		
		// Maps the child's centre to a 0..1 position so it sits mid-view; content no wider than the
		// view has nothing to scroll.
		if(contentWidth*scale <= width) {
			return 0;
		}
		float to = (childPosition*scale-width/2f)/(contentWidth*scale-width);

		// This variant reduces to (child right edge minus view width) over the scroll range, which
		// puts the child's right edge on the view's right edge.
		if(closestVisible) {
			to = (childPosition*scale+childWidth*scale/2f-width/2f)/(contentWidth*scale-width)-width/2f/(contentWidth*scale-width);
		}
		to = Mathf.Clamp(to, 0, 1);
		return to;
	}
	
	public void ScrollHorizontalToChild(RectTransform childRect, bool closestVisible = false) {
		ScrollHorizontalTo(GetScrollPositionForChild(childRect, closestVisible));
	}

	float scrollTargetPosition;
	bool scrollToTargetPosition;
	/// <summary>
	/// Only stores the target; LateUpdate does the moving.
	/// </summary>
	public void ScrollHorizontalLerpToChild(RectTransform childRect, bool closestVisible = false) {
		scrollTargetPosition = GetScrollPositionForChild(childRect, closestVisible);
		scrollToTargetPosition = true;
	}

	//checks if container contains item
	public bool IsItemVisible(RectTransform item) {
		// Checks horizontal overlap only, so an item that is just partly on screen counts as
		// visible.
		Vector3[] viewCorners = GetCorners();
		
		Vector3[] itemCorners = new Vector3[4];
		item.GetWorldCorners(itemCorners);
		
		if(itemCorners[0].x > viewCorners[2].x) {
			return false;
		}
		if(itemCorners[2].x < viewCorners[0].x) {
			return false;
		}
		return true;
	}
}
