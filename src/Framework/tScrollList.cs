/*
 * Scrolls a list along one axis between two limit objects while keeping at most a fixed number of
 * item objects alive, asking callbacks to create the item for an index and to dispose of items
 * that leave the window. Init sets the axis, limits and callbacks, lays out the first window and
 * enters Idle; the Init state does no movement. Item buttons report presses to OnEvent, which
 * drives dragging; Update turns dragging, coasting or a MoveTo target into a velocity, and
 * MoveHorizontal or MoveVertical apply it, clamping at the ends and recycling at most one item per
 * frame. An optional spring wobble follows four still seconds.
 */
using UnityEngine;

//scroller between a top limit and a bottom limit, vertical or horizontal
public class tScrollList : MonoBehaviour
{
    /// <summary>
    /// Must return an object with both a BoxCollider and a tButton, since every caller fetches both
    /// and calls SetScrollList on the tButton.
    /// </summary>
    public delegate GameObject cicbPtr(int itemIndex);
    /// <summary>
    /// Serves as the optional post-create hook and as disposal; after a wrap the scroller hands the
    /// outgoing object to the disposal callback without destroying it, so that callback owns its
    /// removal.
    /// </summary>
    public delegate void dicbPtr(GameObject go);

    public GameObject m_scrollObject;           //what actually gets moved
    public GameObject m_topLimitObject;
    public GameObject m_bottomLimitObject;

    /// <summary>
    /// Live window in scroll order; slot 0 holds the item at m_topItemIndex, and each collider's
    /// size along the axis drives layout.
    /// </summary>
    public BoxCollider[] m_listItems;
    /// <summary>
    /// Largest distance the list moves in one frame, whatever the velocity.
    /// </summary>
    private float m_maxDelta = 200f;
    private float m_bottomPosLimit = 500.0f;         //Some reasonable distance away from the create point, that must be reached before we start unravelling the list

    private int m_maxScreenItems;                   //the size of the array we can have onscreen at once
    private int m_numListItems;                     //the number of items that we are supposed to be able to move
    private bool m_bHorizontal;
    private float m_topPosLimit;
    /// <summary>
    /// Gap between list and pointer taken when a drag starts; clamps and wraps shift it by the same
    /// amount they shift the list, so the list stays under the pointer without jumping.
    /// </summary>
    private float m_offset;
    private GameObject m_pressedNode;
    private int m_topItemIndex;
    private float m_velocity;
    private int m_moveToNode = -1;
    /// <summary>
    /// Summed collider size along the scroll axis (width when horizontal) of the live items,
    /// updated on each wrap.
    /// </summary>
    private float m_totalItemsHeight;
    private bool m_bFidgetEnabled;
    private bool m_bInited;

    tState m_fidgetState = new tState();
    tState m_state = new tState();       //0 = init, 1 = idle, 2 = being dragged, 3 = layout moving, 4 = moving to center point

    cicbPtr m_createItemCallback;
    dicbPtr m_postCreateCallback;
    dicbPtr m_destroyItemCallback;

    public int GetTopItemIndex() {
        return m_topItemIndex;
    }

    public void SetTotalItems(int numItems) {
        m_numListItems = numItems;
    }

    public bool IsInitialised() {
        return m_bInited;
    }

    void Awake() {

    }

    float m_fidgetBase;
    float m_fidgetVelocity;

    enum eFidgetState
    {
        Idle = 0,
        Fidget
    }

    enum eState
    {
        Init,
        Idle,
        Dragging,
        Moving,
        Centering
    }
	
	void Update()
	{
        bool bMoving = false;
        m_state.Update();

        switch ((eState)m_state.GetMain()) {
            case eState.Init:
                break;

            case eState.Idle:
                // Coasting after a release: the last drag velocity drops by 1000 units per second
                // each second and snaps to zero inside plus or minus 1; 300 at a 0.02 s frame
                // becomes 280.
                if (m_velocity > 1.0f) {
                    bMoving = true;
                    m_velocity -= 1000.0f * tGameTime.Get().Delta();
                    if (m_velocity > 1f) {
                        bMoving = true;
                    }
                    else {
                        m_velocity = 0f;
                    }
                }
                else if (m_velocity < -1f) {
                    m_velocity += 1000.0f * tGameTime.Get().Delta();
                    if (m_velocity < -1f) {
                        bMoving = true;
                    }
                    else {
                        m_velocity = 0f;
                    }
                }
                break;

            case eState.Dragging:
                {
                    Vector3 currentPos = m_scrollObject.transform.localPosition;
                    Vector3 worldMousePos = tGlobals.Get().m_2DCamera.ScreenToWorldPoint(Input.mousePosition);

                    // The first drag frame only records the offset, so the list does not jump to
                    // the pointer.
                    if (m_state.GetSub() == 0) {
                        m_offset = (m_bHorizontal) ? currentPos.x - worldMousePos.x : currentPos.y - worldMousePos.y;
                        m_state.IncSub();
                    }
                    else {

                        // delta is how far the list must move to restore the recorded offset;
                        // dividing by frame time makes the move step cover exactly that, unless
                        // m_maxDelta caps it. Offset -50, pointer 120, list 60 gives delta 10,
                        // velocity 500 at 0.02 s.
                        float delta = (m_bHorizontal) ? +m_offset + worldMousePos.x - currentPos.x : +m_offset + worldMousePos.y - currentPos.y;
                        // velocity can only be non-zero if mouse has moved
                        if (delta > 0.1f || delta < -0.1f) {
                            m_velocity = delta / tGameTime.Get().Delta();
                        }
                        else {
                            m_velocity = 0f;
                        }
                        // have to be dragging to get here, so yes
                        bMoving = true;
                    }
                }
                break;

            case eState.Moving:
                // Speed is ten units per second per item still to go, so it slows near the target;
                // horizontal is negated because there the list reaches higher indices by moving
                // toward negative x. Reaching the index, or an end clamp in the move methods,
                // returns to Idle.
                int diff = m_moveToNode - m_topItemIndex;
                m_velocity = diff * 10f;
                if (m_bHorizontal) {
                    m_velocity = -m_velocity;
                }
                if (diff == 0) {
                    m_state.SetMain((int)eState.Idle);
                }
                else {
                    bMoving = true;
                }
                break;
        }

        if (bMoving) {
            if (m_bHorizontal) {
                MoveHorizontal();
            }
            else {
                MoveVertical();
            }
        }

        UpdateFidget(bMoving);
	}

    /// <summary>
    /// Items run toward positive x from the list origin. If they fit between the limits, the
    /// position is clamped between the top limit and bottom limit minus total width. Otherwise
    /// passing the top limit wraps in the previous item, or stops at index 0, and passing
    /// bottomLimit wraps in the next item, or stops when the last item shows.
    /// </summary>
    void MoveHorizontal() {
        Vector3 currentPos = m_scrollObject.transform.localPosition;
        float newPos = currentPos.x;
        float delta = m_velocity * tGameTime.Get().Delta();
        if (delta > m_maxDelta) {
            delta = m_maxDelta;
        }
        else if (delta < -m_maxDelta) {
            delta = -m_maxDelta;
        }
        newPos += delta;
        float bottomLimit = m_bottomPosLimit - m_totalItemsHeight;    // total height of scrolling area
        // Read before wrapping, this is the size of the item about to leave slot 0, which is how
        // far the list is pushed back.
        float itemSize = m_listItems[0].size.x;

        if (m_totalItemsHeight < (m_bottomPosLimit - m_topPosLimit)) {        // fixed position
            if (newPos < m_topPosLimit) {
                float offset = m_topPosLimit - newPos;
                m_offset += offset;
                newPos = m_topPosLimit;
            }
            else if (newPos > (m_bottomPosLimit - m_totalItemsHeight)) {
                float offset = newPos - (m_bottomPosLimit - m_totalItemsHeight);
                m_offset -= offset;
                newPos = m_bottomPosLimit - m_totalItemsHeight;
            }
        }
        else {
            if (newPos > m_topPosLimit) {    // need to wrap in some items if there any set
                if (m_topItemIndex > 0) {
                    float itemSizeOffset = WrapItemOffBottom();
                    // Moving the list back by the new item's size cancels the outward shift
                    // WrapItemOffBottom gave the kept items, so they stay put on screen.
                    newPos -= itemSizeOffset;
                    m_offset -= itemSizeOffset;
                }
                else {
                    m_offset += m_topPosLimit - newPos;
                    m_velocity = 0f;
                    newPos = m_topPosLimit;
                    if (m_state.GetMain() == (int)eState.Moving) {
                        m_state.SetMain((int)eState.Idle);
                    }
                }
            }
            else if (newPos < bottomLimit) {
                // This bound keeps the index WrapItemOffTop creates, the old top index plus
                // m_maxScreenItems, below m_numListItems.
                if (m_topItemIndex < (m_numListItems - m_maxScreenItems)) {
                    newPos += itemSize;
                    m_offset += itemSize;
                    WrapItemOffTop(itemSize);
                }
                else {
                    m_velocity = 0f;
                    newPos = bottomLimit;
                    if (m_state.GetMain() == (int)eState.Moving) {
                        m_state.SetMain((int)eState.Idle);
                    }
                }
            }
        }
        currentPos.x = newPos;
        m_scrollObject.transform.localPosition = currentPos;
    }

    /// <summary>
    /// Mirror of MoveHorizontal with items running downward: the fit range runs from bottom limit
    /// plus total height up to the top limit, dropping below the top limit wraps in an earlier
    /// item, and rising above bottomLimit wraps in a later one.
    /// </summary>
    void MoveVertical() {
        Vector3 currentPos = m_scrollObject.transform.localPosition;
        float newPos = currentPos.y;
        float delta = m_velocity * tGameTime.Get().Delta();
        if (delta > m_maxDelta) {
            delta = m_maxDelta;
        }
        else if (delta < -m_maxDelta) {
            delta = -m_maxDelta;
        }
        newPos += delta;
        float bottomLimit = m_bottomPosLimit + m_totalItemsHeight;    // total height of scrolling area
        float itemSize = m_listItems[0].size.y;

        if (m_totalItemsHeight < (m_topPosLimit - m_bottomPosLimit)) {        // fixed position
            float highestPos = m_topPosLimit;
            float lowestPos = m_bottomPosLimit + m_totalItemsHeight;
            if (newPos > highestPos) {
                float offset = newPos - m_topPosLimit;
                m_offset -= offset;
                newPos = m_topPosLimit;
            }
            else if (newPos < lowestPos) {
                float offset = lowestPos - newPos;
                m_offset += offset;
                newPos = lowestPos;
            }
        }
        else {
            if (newPos < m_topPosLimit) {    // need to wrap in some items if there any set
                if (m_topItemIndex > 0) {
                    float itemSizeOffset = WrapItemOffBottom();
                    newPos += itemSizeOffset;
                    m_offset += itemSizeOffset;
                }
                else {
                    m_offset += m_topPosLimit - newPos;
                    m_velocity = 0f;
                    newPos = m_topPosLimit;
                    if (m_state.GetMain() == (int)eState.Moving) {
                        m_state.SetMain((int)eState.Idle);
                    }
                }
            }
            else if (newPos > bottomLimit) {
                if (m_topItemIndex < (m_numListItems - m_maxScreenItems)) {
                    newPos -= itemSize;
                    m_offset -= itemSize;
                    WrapItemOffTop(itemSize);
                }
                else {
                    m_velocity = 0f;
                    newPos = bottomLimit;
                    if (m_state.GetMain() == (int)eState.Moving) {
                        m_state.SetMain((int)eState.Idle);
                    }
                }
            }
        }
        currentPos.y = newPos;
        m_scrollObject.transform.localPosition = currentPos;
    }

    /// <summary>
    /// Limits are the world-space distance from this object to each limit object along the axis; a
    /// missing limit object keeps the earlier value, 500 for the bottom if never set. The list
    /// origin goes on the top limit, then items are built from index 0.
    /// </summary>
    public void Init(int numItems, int maxItems, cicbPtr createItemCallback, dicbPtr postCreateCallback, dicbPtr destroyItemCallback, bool bHorizontal) {
        // Runs before m_listItems and the callbacks are replaced, so the old window goes to the
        // previous destroy callback.
        ClearButtonList();

        m_numListItems = numItems;
        m_maxScreenItems = maxItems;
        m_listItems = new BoxCollider[maxItems];
        m_createItemCallback = createItemCallback;
        m_postCreateCallback = postCreateCallback;
        m_destroyItemCallback = destroyItemCallback;
        m_bHorizontal = bHorizontal;
        m_velocity = 0f;
        m_topItemIndex = 0;
        m_moveToNode = -1;

        if (m_topLimitObject != null) {
            Vector3 diffPoint = m_topLimitObject.transform.position;
            diffPoint -= gameObject.transform.position;     // need it relative to us....

            m_topPosLimit = (m_bHorizontal) ? diffPoint.x : diffPoint.y;
        }

        if (m_bottomLimitObject != null) {
            Vector3 diffPoint = m_bottomLimitObject.transform.position;
            diffPoint -= gameObject.transform.position;     // need it relative to us....

            m_bottomPosLimit = (m_bHorizontal) ? diffPoint.x : diffPoint.y;
        }

        {// move root into proper place...
            Vector3 diffPoint = new Vector3(0f, 0f, 0f);

            if (m_bHorizontal) {
                diffPoint.x = m_topPosLimit;
            }
            else {
                diffPoint.y = m_topPosLimit;
            }
            m_scrollObject.transform.localPosition = diffPoint;
        }
        BuildInitialList();
        m_bInited = true;
        m_state.SetMain((int)eState.Idle);
    }

    /// <summary>
    /// This parameterless Destroy only clears the window; ClearButtonList's one-argument call
    /// resolves to Unity's Object.Destroy.
    /// </summary>
    public void Destroy() {
        ClearButtonList();
        m_bInited = false;
    }

    // we are moving down, so we go off the 'top', and wrap other items in
    void WrapItemOffTop(float height) {

        // adjust the boxColliders for the ones we are moving in
        BoxCollider oldBoxStorage = m_listItems[0];
        Vector3 itemPos;

        // Slots shift toward 0 and each kept item moves back by the outgoing size, opposite to the
        // caller's move of the list, so nothing shifts on screen; the old last item sits in the
        // last two slots until the new item replaces it.
        for (int i = 0; i < m_maxScreenItems - 1; i++) {
            m_listItems[i] = m_listItems[i + 1];
            itemPos = m_listItems[i].transform.localPosition;
            if (m_bHorizontal) {
                itemPos.x -= height;
            }
            else {
                itemPos.y += height;
            }
            m_listItems[i].transform.localPosition = itemPos;
        }
        itemPos = m_listItems[m_maxScreenItems - 1].transform.localPosition;

        // get a new item to bring in, and its size 
        m_topItemIndex++;

        // The new item goes past the old last item, offset by both colliders' extents and centers
        // so their boxes line up end to end.
        int lastItemIndex = m_topItemIndex + (m_maxScreenItems - 1);
        if (lastItemIndex < m_numListItems) {
            GameObject newButton = m_createItemCallback(lastItemIndex);
            BoxCollider newBox = newButton.GetComponent<BoxCollider>();
            tButton buttonInScroller = newButton.GetComponent<tButton>();
            buttonInScroller.SetScrollList(this);

            // set parent
            newButton.transform.parent = m_scrollObject.transform;

            BoxCollider lastBox = m_listItems[m_maxScreenItems - 1];
            if (m_bHorizontal) {
                itemPos.x += lastBox.extents.x - lastBox.center.x;  // how far we moved up
                itemPos.x += newBox.extents.x + newBox.center.x;    // how much room we need above item
                itemPos.y = 0f;
                itemPos.z = 0f;
                m_totalItemsHeight -= oldBoxStorage.size.x; //adjust stored bounding box height
                m_totalItemsHeight += newBox.size.x;
            }
            else {
                itemPos.x = 0f;
                itemPos.y -= lastBox.extents.y - lastBox.center.y;  // how far we moved up
                itemPos.y -= (newBox.extents.y + newBox.center.y);    // how much room we need above item
                itemPos.z = 0f;
                m_totalItemsHeight -= oldBoxStorage.size.y; //adjust stored bounding box height
                m_totalItemsHeight += newBox.size.y;
            }
            newButton.transform.localPosition = itemPos;

            m_listItems[m_maxScreenItems - 1] = newBox;
            if(m_postCreateCallback != null) {
                m_postCreateCallback(newButton);
            }
            // A drag whose pressed item is leaving the window ends here.
            if (oldBoxStorage.gameObject == m_pressedNode) {
                m_state.SetMain((int)eState.Idle);
            }
            m_destroyItemCallback(oldBoxStorage.gameObject);

        }
    }

    /// <summary>
    /// Brings in the item before the current top: kept items shift one slot toward the end and move
    /// outward by the new item's size, the old last item goes to the destroy callback, and the new
    /// one is placed ahead of the former top using both colliders' extents and centers. Returns
    /// that size so the caller can move the list back by it. Callers only call this while
    /// m_topItemIndex is above 0, so the clamp to 0 never applies for them.
    /// </summary>
    float WrapItemOffBottom() {
        // wrapping back down, we move old bottom down and shuffle the others up

        // get a new item to bring in, and its size 
        m_topItemIndex--;
        int newItemIndex = m_topItemIndex;
        if (newItemIndex < 0) {
            newItemIndex = 0;
        }
        GameObject newButton = m_createItemCallback(newItemIndex);
        BoxCollider newBox = newButton.GetComponent<BoxCollider>();
        tButton buttonInScroller = newButton.GetComponent<tButton>();
        buttonInScroller.SetScrollList(this);

        // set parent
        newButton.transform.parent = m_scrollObject.transform;

        float itemSize = 0f;
        if (m_bHorizontal) {
            itemSize = newBox.size.x;
        }
        else {
            itemSize = newBox.size.y;
        }

        // shuffle items up one
        BoxCollider oldItem = m_listItems[m_maxScreenItems - 1];
        Vector3 itemPos;

        for (int i = m_maxScreenItems - 1; i > 0; i--) {
            m_listItems[i] = m_listItems[i - 1];
            itemPos = m_listItems[i].transform.localPosition;
            if (m_bHorizontal) {
                itemPos.x += itemSize;
            }
            else {
                itemPos.y -= itemSize;
            }
            m_listItems[i].transform.localPosition = itemPos;
        }

        // deal with new top item (that we moved off the top)
        itemPos = m_listItems[1].transform.localPosition;

        BoxCollider oldTopItem = m_listItems[1];
        if (m_bHorizontal) {
            itemPos.x -= (oldTopItem.extents.x + oldTopItem.center.x);
            itemPos.x -= (newBox.extents.x - newBox.center.x);
            itemPos.y = 0f;
            itemPos.z = 0f;
            m_totalItemsHeight -= oldItem.size.x; //adjust stored bounding box height
            m_totalItemsHeight += itemSize;
        }
        else {
            itemPos.x = 0f;
            itemPos.y += (oldTopItem.extents.y + oldTopItem.center.y);
            itemPos.y += (newBox.extents.y - newBox.center.y);
            itemPos.z = 0f;
            m_totalItemsHeight -= oldItem.size.y; //adjust stored bounding box height
            m_totalItemsHeight += itemSize;
        }
        newButton.transform.localPosition = itemPos;

        m_listItems[0] = newBox;
        if (m_postCreateCallback != null) {
            m_postCreateCallback(newButton);
        }
        if (oldItem.gameObject == m_pressedNode) {
            m_state.SetMain((int)eState.Idle);
        }
        m_destroyItemCallback(oldItem.gameObject);
        return itemSize;
    }

    /// <summary>
    /// A press starts a drag only from Idle, so presses during Moving are ignored; a release
    /// returns to Idle keeping the last drag velocity, which then coasts down.
    /// </summary>
    public void OnEvent(tButton button, tButtonManager.eEvent ev) {
        switch (ev) {
            case tButtonManager.eEvent.Pressed:
                if (m_state.GetMain() == (int)eState.Idle) {
                    SetPressedItem(button);
                    m_state.SetMain((int)eState.Dragging);
                }
                break;
            case tButtonManager.eEvent.Released:
                if (m_state.GetMain() == (int)eState.Dragging) {
                    m_state.SetMain((int)eState.Idle);
                }
                break;
            case tButtonManager.eEvent.Clicked:
                if (m_state.GetMain() == (int)eState.Idle) {
                    SetPressedItem(button);
                }
                break;
        }
    }

    /// <summary>
    /// Object.Destroy takes effect at end of frame, so the destroy callback still receives a live
    /// object.
    /// </summary>
    void ClearButtonList() {
        for (int i = 0; i < m_listItems.Length; i++) {
            if (m_listItems[i] != null) {
                Destroy(m_listItems[i].gameObject);
                if (m_destroyItemCallback != null) {
                    m_destroyItemCallback(m_listItems[i].gameObject);
                }
                m_listItems[i] = null;
            }
        }
    }

    /// <summary>
    /// Creates min(item count, window size) items from m_topItemIndex, each starting where the
    /// previous collider ended. With vertical 40-unit centered colliders the positions are y = -20,
    /// -60, -100 and total height 120. With fewer items than the window, the remaining slots stay
    /// null.
    /// </summary>
    void BuildInitialList() {
        int numItemsToCreate = Mathf.Min(m_numListItems, m_maxScreenItems);
        float nextItemHeight = 0f;

        m_totalItemsHeight = 0f;
        int itemIndex = m_topItemIndex;
        for (int i = 0; i < numItemsToCreate; i++) {
            GameObject newButton = m_createItemCallback(itemIndex);
            BoxCollider newBox = newButton.GetComponent<BoxCollider>();
            tButton buttonInScroller = newButton.GetComponent<tButton>();
            buttonInScroller.SetScrollList(this);

            // set parent
            newButton.transform.parent = m_scrollObject.transform;

            m_listItems[i] = newBox;

            Vector3 itemPos = new Vector3(0f, 0f, 0f);
            if (m_bHorizontal) {
                itemPos.x = nextItemHeight + (newBox.extents.x + newBox.center.x);
                nextItemHeight += newBox.size.x;
                m_totalItemsHeight += newBox.size.x;
            }
            else {
                itemPos.y = nextItemHeight - (newBox.extents.y + newBox.center.y);
                nextItemHeight -= newBox.size.y;
                m_totalItemsHeight += newBox.size.y;
            }
            newButton.transform.localPosition = itemPos;
            if (m_postCreateCallback != null) {
                m_postCreateCallback(newButton);
            }
            itemIndex++;
        }
        m_fidgetState.SetMain((int)eFidgetState.Idle);
    }

    void SetPressedItem(tButton button) {
        m_pressedNode = button.gameObject;
    }

    /// <summary>
    /// nodeNum is 1-based: MoveTo(5) targets top index 4, and values are clamped to the item range.
    /// </summary>
    public void MoveTo(int nodeNum) {
        nodeNum--;
        if (nodeNum < 0) {
            nodeNum = 0;
        }
        if (nodeNum >= m_numListItems) {
            nodeNum = m_numListItems - 1;
        }
        m_moveToNode = nodeNum;
        m_state.SetMain((int)eState.Moving);
    }

    /// <summary>
    /// Does nothing unless m_bFidgetEnabled is true. Once the timer, reset on every moving frame,
    /// passes 4 seconds, the list is kicked at 500 units per second from its resting spot and a
    /// damped spring pulls it back, with acceleration 80 times the offset and damping 2 per second;
    /// it snaps to rest once offset and speed are both under 10.
    /// </summary>
    void UpdateFidget(bool bMoving) {
        if (!m_bFidgetEnabled) {
            return;
        }

        m_fidgetState.Update();

        switch ((eFidgetState)m_fidgetState.GetMain()) {
            case eFidgetState.Idle:
                if (bMoving) {
                    m_fidgetState.SetTime(0f);
                }

                if (m_fidgetState.GetTime() > 4f) {
                    m_fidgetState.SetMain((int)eFidgetState.Fidget);
                }
                break;
            case eFidgetState.Fidget:
                if (bMoving) {
                    m_fidgetState.SetMain((int)eFidgetState.Idle);
                }
                Vector3 position = m_scrollObject.transform.localPosition;

                switch (m_fidgetState.GetSub()) {
                    case 0:
                        m_fidgetBase = (m_bHorizontal) ? position.x : position.y;
                        m_fidgetVelocity = 500f;
                        m_fidgetState.IncSub();
                        break;
                    case 1:
                        {
                            float cur = (m_bHorizontal) ? position.x : position.y;
                            float diff = cur - m_fidgetBase;
                            m_fidgetVelocity -= diff * tGameTime.Get().Delta() * 80f; //acceleration
                            m_fidgetVelocity -= m_fidgetVelocity * tGameTime.Get().Delta() * 2f;  //damping factor
                            cur += m_fidgetVelocity * tGameTime.Get().Delta();
                            if (Mathf.Abs(diff) < 10f && Mathf.Abs(m_fidgetVelocity) < 10f) {
                                cur = m_fidgetBase;
                                m_fidgetState.SetMain((int)eFidgetState.Idle);
                            }
                            if (m_bHorizontal) {
                                position.x = cur;
                            }
                            else {
                                position.y = cur;
                            }
                            m_scrollObject.transform.localPosition = position;
                        }
                        break;
                }
                break;
        }
    }
}
