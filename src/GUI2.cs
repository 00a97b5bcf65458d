/*
 * Immediate-mode GUI controls: combo boxes that open a popup list below or beside their button,
 * built on hand-written button and toggle controls. Each combo box keeps its open flag, pending
 * click, saved rect and scroll position in a per-control state object between GUI events. A choice
 * made in the popup is returned only on the next call, so callers must pass the returned index
 * back in every frame. While the pointer is over the popup, the combo holds GUIUtility.hotControl
 * so that controls underneath do not react.
 */
using UnityEngine;
using System.Linq;

public static class GUI2 {

    /// <summary>
    /// The style names convert implicitly to GUIStyle by lookup in the current skin; these
    /// overloads only supply default styles and wrap button text.
    /// </summary>
    public static int ComboBox (Rect rect, int selectedItemIndex, string buttonText, GUIContent[] listContent) {
        return ComboBox(rect, selectedItemIndex, new GUIContent(buttonText), listContent, "button", "box", "label");
    }

    public static int ComboBox (Rect rect, int selectedItemIndex, GUIContent buttonContent, GUIContent[] listContent) {
        return ComboBox(rect, selectedItemIndex, buttonContent, listContent, "button", "box", "label");
    }

    public static int ComboBox (Rect rect, int selectedItemIndex, string buttonText, GUIContent[] listContent, GUIStyle listStyle) {
        return ComboBox(rect, selectedItemIndex, new GUIContent(buttonText), listContent, "button", "box", listStyle);
    }

    public static int ComboBox (Rect rect, int selectedItemIndex, GUIContent buttonContent, GUIContent[] listContent, GUIStyle listStyle) {
        return ComboBox(rect, selectedItemIndex, buttonContent, listContent, "button", "box", listStyle);
    }

    public static int ComboBox (Rect rect, int selectedItemIndex, string buttonText, GUIContent[] listContent, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle) {
        return ComboBox(rect, selectedItemIndex, new GUIContent(buttonText), listContent, buttonStyle, boxStyle, listStyle);
    }

    public static int ComboBox (Rect rect, int selectedItemIndex, GUIContent buttonContent, GUIContent[] listContent, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle) {

        // This ID depends on the order of GetControlID calls, and it keys the state object that
        // GUIUtility returns again for the same ID in later events.
        int myCID = GUIUtility.GetControlID(FocusType.Passive);
        ComboBoxData data = (ComboBoxData) GUIUtility.GetStateObject(typeof(ComboBoxData), myCID);

        // A passed index that differs from the stored one is an outside change and wins,
        // discarding any pending click; otherwise the pending click is adopted. E.g. the caller
        // passes 2 and the user picks 5: the next call passes 2 again, it matches, so 5 is stored
        // and returned.
        if (selectedItemIndex != data.selectedItemIndex) {
            data.selectedItemIndex = selectedItemIndex;
            data.clickedItemIndex = selectedItemIndex;
        } else {
            data.selectedItemIndex = data.clickedItemIndex;
            selectedItemIndex = data.clickedItemIndex;
        }

        // Layout events reuse the rect saved at the last other event, so the popup is sized and
        // placed from the same rect in every event type.
        if (Event.current.type == EventType.Layout)
            rect = data.savedRect;
        else
            data.savedRect = rect;

        // GUIクリック

        data.isClickedComboButton = Toggle(rect, data.isClickedComboButton, buttonContent, buttonStyle);

        // Each completed click on the button flips the open flag, and the popup is built only
        // while the flag is set.
        if (data.isClickedComboButton) {

            Rect listRect;
            float ry = rect.height;
            // Adding the GUI group's screen offset moves the list rect into screen coordinates for
            // GUILayout.Window.
            Vector2 screenPos = GUIUtility.GUIToScreenPoint(Vector2.zero);
            listRect = new Rect();
            listRect.x = screenPos.x + rect.x + boxStyle.margin.left;
            listRect.y = screenPos.y + rect.y + ry + boxStyle.margin.top;
            listRect.width = rect.width - boxStyle.margin.left - boxStyle.margin.right;
            // The height sums the items' heights plus the list margins, with adjacent margins
            // collapsed to the larger one, plus box padding. E.g. 3 items of 20, margins top 2 and
            // bottom 4, padding 5 and 5: 60 + 4 + 4*2 + 2 + 10 = 84.
            listRect.height = listContent.Sum(c => listStyle.CalcHeight(c, listRect.width));
            if (listContent.Length > 0) {
                listRect.height += Mathf.Max(0, listStyle.margin.bottom);
                listRect.height += Mathf.Max(new int[] { 0, listStyle.margin.bottom, listStyle.margin.top }) * (listContent.Length - 1);
                listRect.height += Mathf.Max(0, listStyle.margin.top);
            }
            listRect.height += Mathf.Max(0, boxStyle.padding.bottom);
            listRect.height += Mathf.Max(0, boxStyle.padding.top);

            // ウィンドウがスクリーンからはみ出していないかをチェック
            if (listRect.y + listRect.height > Screen.height) {
                // When the list is too tall for the space below, it flips above the button if
                // rect.y leaves room, shrinking to the space above if needed; otherwise it stays
                // below and is cut at the screen bottom. E.g. screen 600, button at 500 and 30
                // high, list 200, no offset: 530 + 200 > 600 and 500 - 200 >= 0, so the list spans
                // 300 to 500.
                if (rect.y - listRect.height >= 0) {
                    if (screenPos.y + rect.y < listRect.height) {
                        listRect.height = screenPos.y + rect.y;
                    }
                    listRect.y = screenPos.y + rect.y - listRect.height;
                } else {
                    listRect.height = Screen.height - listRect.y;
                }
            }

            Rect windowRect = GUILayout.Window(myCID, listRect,
            (id) => {

                // The combo's hold on hotControl is dropped while the list draws so the items can
                // take mouse input, and it is restored afterwards only if no item claimed it.
                bool hadHotControl = (GUIUtility.hotControl == myCID);
                if (hadHotControl)
                    GUIUtility.hotControl = 0;
                data.windowScroll = GUILayout.BeginScrollView(data.windowScroll);
                bool isMouseUpEvent = Event.current.type == EventType.MouseUp;
                // A changed result means an item was clicked: it is stored as pending and the
                // popup closes.
                int tmp = GUILayout.SelectionGrid(selectedItemIndex, listContent, 1, listStyle);
                if (tmp != selectedItemIndex) {
                    data.clickedItemIndex = tmp;
                    data.isClickedComboButton = false;
                }
                // A mouse-up consumed inside the list also closes the popup, even when it lands on
                // the already selected item.
                if (isMouseUpEvent && Event.current.type == EventType.Used)
                    data.isClickedComboButton = false;
                GUILayout.EndScrollView();
                if (hadHotControl && GUIUtility.hotControl == 0)
                    GUIUtility.hotControl = myCID;

            }, GUIContent.none, boxStyle);

            // マウスポインタがウィンドウにあるときはIMGUIが優先されるようにする
            if (windowRect.Contains(GUIUtility.GUIToScreenPoint(Event.current.mousePosition))) {
                // Taking a free hotControl while the pointer is over the popup keeps controls
                // beneath it, such as Button and Toggle here, from reacting; leaving the popup
                // releases it outside Layout events.
                if (GUIUtility.hotControl == 0)
                    GUIUtility.hotControl = myCID;
            } else if ((Event.current.type != EventType.Layout) && (GUIUtility.hotControl == myCID))
                GUIUtility.hotControl = 0;

            // ウィンドウ外をクリックしたときに非表示にする
            if (!rect.Contains(Event.current.mousePosition) && !windowRect.Contains(GUIUtility.GUIToScreenPoint(Event.current.mousePosition))
                && Input.GetMouseButtonDown(0))
                data.isClickedComboButton = false;
        }

        return selectedItemIndex;
    }

    /// <summary>
    /// Reserves a layout rect sized for the caption in the style, the skin's button style by
    /// default, and runs Button on it.
    /// </summary>
    public static bool LayoutButton(GUIContent caption, GUIStyle style = null)
    {
        if (style == null)
            style = GUI.skin.FindStyle("button");

        return Button(GUILayoutUtility.GetRect(caption, style), caption, style);
    }

    public static bool Button(Rect bounds, GUIContent caption, GUIStyle style = null)
    {
        GUIStyle guiStyle = style == null ? GUI.skin.FindStyle("button") : style;

        // The bounds hash is the ID hint, so the ID depends on the rect as well as on call order.
        int controlID = GUIUtility.GetControlID(bounds.GetHashCode(), FocusType.Passive);
        bool hover = bounds.Contains(Event.current.mousePosition);
        bool active = GUIUtility.hotControl == controlID;
        // Hover is ignored while another control holds the mouse, so this button neither
        // highlights nor takes a press at that time.
        if (GUIUtility.hotControl != 0 && !active)
            hover = false;

        if (Event.current.type == EventType.Repaint)
            guiStyle.Draw(bounds, new GUIContent(caption), hover, active, false, false);

        switch (Event.current.GetTypeForControl(controlID))
        {
            // GetTypeForControl passes mouse events to the control holding hotControl even outside
            // its bounds, so a release anywhere ends this button's capture.
            case EventType.MouseDown:
                if (hover)
                {
                    GUIUtility.hotControl = controlID;
                    Event.current.Use();
                }
                break;
            case EventType.MouseUp:
                if (GUIUtility.hotControl == controlID)
                {
                    GUIUtility.hotControl = 0;
                    Event.current.Use();
                    // Fires only on release over the bounds after this button's own press, so
                    // dragging off the button before release cancels the click.
                    if (hover && bounds.Contains(Event.current.mousePosition))
                    {
                        return true;
                    }
                }
                break;
        }

        return false;
    }

    public static bool LayoutToggle(bool value, GUIContent caption, GUIStyle style = null)
    {
        if (style == null)
            style = GUI.skin.FindStyle("toggle");
        
        return Toggle(GUILayoutUtility.GetRect(caption, style), value, caption, style);
    }

    /// <summary>
    /// Uses the same press and release handling as Button; value is drawn as the on state, a
    /// completed click returns its inverse, and any other event returns it unchanged.
    /// </summary>
    public static bool Toggle(Rect bounds, bool value, GUIContent caption, GUIStyle style = null)
    {
        GUIStyle guiStyle = style == null ? GUI.skin.FindStyle("toggle") : style;

        int controlID = GUIUtility.GetControlID(bounds.GetHashCode(), FocusType.Passive);
        bool hover = bounds.Contains(Event.current.mousePosition);
        bool active = GUIUtility.hotControl == controlID;
        if (GUIUtility.hotControl != 0 && !active)
            hover = false;

        if (Event.current.type == EventType.Repaint)
            guiStyle.Draw(bounds, new GUIContent(caption), hover, active, value, false);

        switch (Event.current.GetTypeForControl(controlID))
        {
            case EventType.MouseDown:
                if (hover)
                {
                    GUIUtility.hotControl = controlID;
                    Event.current.Use();
                }
                break;
            case EventType.MouseUp:
                if (GUIUtility.hotControl == controlID)
                {
                    GUIUtility.hotControl = 0;
                    Event.current.Use();
                    if (hover && bounds.Contains(Event.current.mousePosition))
                    {
                        return !value;
                    }
                }
                break;
        }

        return value;
    }

    /// <summary>
    /// Horizontal counterparts of ComboBox with the same defaults and state handling; the popup
    /// opens to the right of the button as a row.
    /// </summary>
    public static int HorizontalComboBox (Rect rect, int selectedItemIndex, string buttonText, GUIContent[] listContent) {
        return HorizontalComboBox(rect, selectedItemIndex, new GUIContent(buttonText), listContent, "button", "box", "label");
    }

    public static int HorizontalComboBox (Rect rect, int selectedItemIndex, GUIContent buttonContent, GUIContent[] listContent) {
        return HorizontalComboBox(rect, selectedItemIndex, buttonContent, listContent, "button", "box", "label");
    }

    public static int HorizontalComboBox (Rect rect, int selectedItemIndex, string buttonText, GUIContent[] listContent, GUIStyle listStyle) {
        return HorizontalComboBox(rect, selectedItemIndex, new GUIContent(buttonText), listContent, "button", "box", listStyle);
    }

    public static int HorizontalComboBox (Rect rect, int selectedItemIndex, GUIContent buttonContent, GUIContent[] listContent, GUIStyle listStyle) {
        return HorizontalComboBox(rect, selectedItemIndex, buttonContent, listContent, "button", "box", listStyle);
    }

    public static int HorizontalComboBox (Rect rect, int selectedItemIndex, string buttonText, GUIContent[] listContent, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle) {
        return HorizontalComboBox(rect, selectedItemIndex, new GUIContent(buttonText), listContent, buttonStyle, boxStyle, listStyle);
    }

    public static int HorizontalComboBox (Rect rect, int selectedItemIndex, GUIContent buttonContent, GUIContent[] listContent, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle) {

        int myCID = GUIUtility.GetControlID(FocusType.Passive);
        ComboBoxData data = (ComboBoxData) GUIUtility.GetStateObject(typeof(ComboBoxData), myCID);

        if (selectedItemIndex != data.selectedItemIndex) {
            data.selectedItemIndex = selectedItemIndex;
            data.clickedItemIndex = selectedItemIndex;
        } else {
            data.selectedItemIndex = data.clickedItemIndex;
            selectedItemIndex = data.clickedItemIndex;
        }

        if (Event.current.type == EventType.Layout)
            rect = data.savedRect;
        else
            data.savedRect = rect;

        // GUIクリック

        data.isClickedComboButton = Toggle(rect, data.isClickedComboButton, buttonContent, buttonStyle);

        if (data.isClickedComboButton) {

            Rect listRect;
            // The row starts at the button's right edge, level with its top, and is as tall as the
            // button less the box margins.
            float rx = rect.width;
            Vector2 screenPos = GUIUtility.GUIToScreenPoint(Vector2.zero);
            listRect = new Rect();
            listRect.x = screenPos.x + rect.x + rx + boxStyle.margin.left;
            listRect.y = screenPos.y + rect.y + boxStyle.margin.top;
            listRect.height = rect.height - boxStyle.margin.top - boxStyle.margin.bottom;
            // The width sums the items' natural widths plus collapsed margins and box padding.
            // E.g. items 40 and 60 wide, margins left 3 and right 5, padding 4 and 4: 100 + 5 + 5
            // + 3 + 8 = 121.
            listRect.width = listContent.Sum(c => listStyle.CalcSize(c).x);
            if (listContent.Length > 0) {
                listRect.width += Mathf.Max(0, listStyle.margin.right);
                listRect.width += Mathf.Max(new int[] { 0, listStyle.margin.right, listStyle.margin.left }) * (listContent.Length - 1);
                listRect.width += Mathf.Max(0, listStyle.margin.left);
            }
            listRect.width += Mathf.Max(0, boxStyle.padding.right);
            listRect.width += Mathf.Max(0, boxStyle.padding.left);

            // ウィンドウがスクリーンからはみ出していないかをチェック
            if (listRect.x + listRect.width > Screen.width && rect.x - listRect.width >= 0) {
                // When the row runs past the right screen edge, it moves to end at the button's
                // left edge if it fits there.
                listRect.x = screenPos.x + rect.x - listRect.width;
            }

            Rect windowRect = GUILayout.Window(myCID, listRect,
            (id) => {

                bool hadHotControl = (GUIUtility.hotControl == myCID);
                if (hadHotControl)
                    GUIUtility.hotControl = 0;
                data.windowScroll = GUILayout.BeginScrollView(data.windowScroll);
                GUILayout.BeginHorizontal();
                bool isMouseUpEvent = Event.current.type == EventType.MouseUp;
                int tmp = selectedItemIndex;
                // Each item is a toggle shown as on when it is the current index, and a result
                // that differs from its shown state marks it as clicked. Clicking the current item
                // sets tmp to that same index, so nothing changes, though the consumed mouse-up
                // still closes the popup.
                for (int i = 0; i < listContent.Length; i++) {
                    bool displayed = (selectedItemIndex == i);
                    if (LayoutToggle(displayed, listContent[i], listStyle) != displayed)
                        tmp = i;
                }
                if (tmp != selectedItemIndex) {
                    data.clickedItemIndex = tmp;
                    data.isClickedComboButton = false;
                }
                if (isMouseUpEvent && Event.current.type == EventType.Used)
                    data.isClickedComboButton = false;
                GUILayout.EndHorizontal();
                GUILayout.EndScrollView();
                if (hadHotControl && GUIUtility.hotControl == 0)
                    GUIUtility.hotControl = myCID;

            }, string.Empty, boxStyle);

            // マウスポインタがウィンドウにあるときはIMGUIが優先されるようにする
            if (windowRect.Contains(GUIUtility.GUIToScreenPoint(Event.current.mousePosition))) {
                if (GUIUtility.hotControl == 0)
                    GUIUtility.hotControl = myCID;
            } else if ((Event.current.type != EventType.Layout) && (GUIUtility.hotControl == myCID))
                GUIUtility.hotControl = 0;

            // ウィンドウ外をクリックしたときに非表示にする
            if (!rect.Contains(Event.current.mousePosition) && !windowRect.Contains(GUIUtility.GUIToScreenPoint(Event.current.mousePosition))
                && Input.GetMouseButtonDown(0))
                data.isClickedComboButton = false;
        }

        return selectedItemIndex;
    }

    /// <summary>
    /// GetStateObject creates this on first use for a control ID; clickedItemIndex holds a popup
    /// choice until the next call adopts it.
    /// </summary>
    private class ComboBoxData {
        public bool isClickedComboButton = default(bool);
        public int clickedItemIndex = default(int);
        public int selectedItemIndex = default(int);
        public Rect savedRect = default(Rect);
        public Vector2 windowScroll = default(Vector2);
    }

}
