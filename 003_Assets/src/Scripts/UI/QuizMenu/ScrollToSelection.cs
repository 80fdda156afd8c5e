using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keeps the selected element of a vertical list visible by scrolling one element height per step
/// once the selection leaves the viewport.
/// </summary>
public class ScrollToSelection : MonoBehaviour
{
    public ScrollRect scrollRect;
    public RectTransform viewport;
    public RectTransform content;
    private VerticalLayoutGroup layoutGroup;
    private GameObject currentElement;
    float scrollDuration = 0.25f;
    Coroutine currentScrollCoroutine;
    bool onEnable;

    private void Awake()
    {
        // Only looked up here; the scroll maths below never reads padding or spacing.
        layoutGroup = content.GetComponent<VerticalLayoutGroup>();
        if (layoutGroup == null)
        {
            Debug.LogWarning("No Vertical Layout Group found on the content panel. Padding and spacing won't be considered.");
        }
    }

    void OnEnable()
    {
        // Marks the first selection after enabling, which snaps the list to the top instead of
        // scrolling.
        onEnable = true;
        currentScrollCoroutine = null;
    }

    private void Update()
    {
        // New selections are ignored while a scroll animation runs. The animation clears
        // currentElement at its end, so the selection is checked again afterwards.
        if(currentScrollCoroutine != null)
        {
            return;
        }

        GameObject selectedElement = EventSystem.current.currentSelectedGameObject;
        if(selectedElement == null)
        {
            return;
        }

        if(selectedElement == currentElement)
        {
            return;
        }

        // Only descendants of the content scroll the list.
        if(!selectedElement.transform.IsChildOf(content))
        {
            return;
        }

        currentElement = selectedElement;

        CheckElementPosition();
    }

    private void CheckElementPosition()
    {
        if (currentElement == null)
            return;

        RectTransform elementRect = currentElement.GetComponent<RectTransform>();

        // 1 is the top in verticalNormalizedPosition.
        if(onEnable)
        {
            scrollRect.verticalNormalizedPosition = 1f;
            onEnable = false;
            return;
        }
        
        // Get visible boundaries (top and bottom) of the viewport
        Vector3[] viewportCorners = new Vector3[4];
        viewport.GetWorldCorners(viewportCorners);
        // World corners run bottom-left, top-left, top-right, bottom-right, so [1] is a top and
        // [3] a bottom. Both rects are converted to content space so their y values compare.
        Vector3 viewportTop = content.InverseTransformPoint(viewportCorners[1]);
        Vector3 viewportBot = content.InverseTransformPoint(viewportCorners[3]);

        // Get currently selected element boundaries (top and bottom)
        Vector3[] selectedCorners = new Vector3[4];
        elementRect.GetWorldCorners(selectedCorners);
        Vector3 selectedTop = content.InverseTransformPoint(selectedCorners[1]);
        Vector3 selectedBot = content.InverseTransformPoint(selectedCorners[3]);

        // Only one element height per check. If the element is still outside after the animation,
        // Update scrolls again because currentElement was cleared.
        if (selectedTop.y > viewportTop.y)
        {
            ScrollByCurrentElementHeight(true);
        }
        else if (selectedBot.y < viewportBot.y)
        {
            ScrollByCurrentElementHeight(false);
        }
    }

    /// <summary>
    /// Converts the element height to the 0..1 range, e.g. content 1000, viewport 400 and element
    /// 60 give 60 / 600 = 0.1. Up adds because 1 is the top.
    /// </summary>
    public void ScrollByCurrentElementHeight(bool scrollUp)
    {
        if (content.childCount == 0)
            return;

        RectTransform selectedRect = currentElement.GetComponent<RectTransform>();
        float elementHeight = selectedRect.rect.height;

        // Calculate normalized scroll position (scrollRect uses a 0–1 range)
        float normalizedPosition = scrollRect.verticalNormalizedPosition;
        float scrollAmount = elementHeight;
        float contentHeight = content.rect.height;
        float viewportHeight = scrollRect.viewport.rect.height;
        float scrollableHeight = contentHeight - viewportHeight;

        // Avoid division by zero if content height <= viewport height
        if (scrollableHeight <= 0)
            return;

        // Convert element scroll amount to normalized scroll range
        float normalizedScrollAmount = scrollAmount / scrollableHeight;

        // Adjust the normalized position based on the direction
        if (scrollUp)
        {
            normalizedPosition = Mathf.Clamp01(normalizedPosition + normalizedScrollAmount);
        }
        else
        {
            normalizedPosition = Mathf.Clamp01(normalizedPosition - normalizedScrollAmount);
        }

        // Start coroutine to smoothly scroll to the new position
        currentScrollCoroutine = StartCoroutine(SmoothScrollTo(normalizedPosition));
    }

    /// <summary>
    /// Sets the content offset directly without animation, clamped to 0..contentHeight -
    /// scaledViewportHeight.
    /// </summary>
    public void ScrollToElement(RectTransform target)
    {
        // Force update of layout if necessary
        LayoutRebuilder.ForceRebuildLayoutImmediate(content);

        // Retrieve viewport size
        float viewportHeight = scrollRect.viewport.rect.height;

        // Retrieve the target's world-space boundaries and convert them into scroll area space
        Vector3[] contentCorners = new Vector3[4];
        content.GetWorldCorners(contentCorners);

        Vector3[] targetCorners = new Vector3[4];
        target.GetWorldCorners(targetCorners);

        // Get the difference between the viewport height and the content height
        float contentHeight = content.rect.height;  // Scrollable content height

        // Calculate the scaled viewport height (based on content scale)
        float scaledViewportHeight = viewportHeight / content.localScale.y;

        // Convert the target's boundaries into local space for the content
        float targetTopLocal = content.InverseTransformPoint(targetCorners[1]).y; // Top corner of target
        float targetBotLocal = content.InverseTransformPoint(targetCorners[3]).y; // Bottom corner of target

        // Current scroll offset of the content
        float currentScrollOffset = content.anchoredPosition.y;

        // Ensure the element stays within the scaled viewport
        if (targetTopLocal > scaledViewportHeight) // Element goes above the scaled viewport
        {
            currentScrollOffset += targetTopLocal - scaledViewportHeight; // Correct offset from the top
        }
        else if (targetBotLocal < 0) // Element goes below the scaled viewport
        {
            currentScrollOffset += targetBotLocal; // Correct offset from the bottom
        }

        // Clamp the scroll offset to ensure the viewport doesn't scroll beyond limits
        currentScrollOffset = Mathf.Clamp(
            currentScrollOffset,
            0,                       // Minimum offset
            contentHeight - scaledViewportHeight // Maximum offset
        );

        // Apply the final scroll position directly to the content
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, currentScrollOffset);
    }

    /// <summary>
    /// Uses unscaled time so the list still scrolls while Time.timeScale is 0. Lerp clamps t, so
    /// overshooting on the last frame is harmless.
    /// </summary>
    private IEnumerator SmoothScrollTo(float targetPosition)
    {
        float startPosition = scrollRect.verticalNormalizedPosition;
        float elapsedTime = 0f;

        while (elapsedTime < scrollDuration)
        {
            elapsedTime += Time.unscaledDeltaTime;
            float t = elapsedTime / scrollDuration;
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(startPosition, targetPosition, t);
            yield return null;
        }

        // Snaps exactly to the target, since the loop can end short of it.
        scrollRect.verticalNormalizedPosition = targetPosition;
        currentScrollCoroutine = null;
        currentElement = null;
    }
}
