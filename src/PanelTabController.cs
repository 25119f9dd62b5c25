using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Tab/panel switcher.
/// - Exactly 2 buttons (prev/next) switch among N panels (N >= 2).
/// - When a panel becomes active, a child "mark" image is displayed; when hidden, the mark is hidden.
///
/// How to use:
/// 1) Set tabs length >= 2 in Inspector.
/// 2) Each tab: panel = the panel GameObject, markGO = the image GameObject (child usually).
/// 3) buttonPrev / buttonNext wired to arrows.
/// 4) defaultIndex decides what is opened on Start.
/// </summary>
public class PanelTabController : MonoBehaviour
{
    [Header("面板列表（数量>=2，顺序即切换顺序）")]
    public TabItem[] tabs;

    [Header("左右切换按钮")]
    public Button buttonPrev;
    public Button buttonNext;

    [Header("默认打开的索引（-1 表示不自动打开）")]
    public int defaultIndex = 0;

    [Header("是否循环切换（到头后回到另一端）")]
    public bool loop = true;

    [Header("重复选择同一项是否允许刷新")]
    public bool allowReselect = false;

    private int currentIndex = -1;

    [System.Serializable]
    public class TabItem
    {
        [Header("对应的 Panel（会被 SetActive(true/false)）")]
        public GameObject panel;

        [Header("标注图片（选中时显示，不选中隐藏）")]
        public GameObject markGO;
    }

    private void Awake()
    {
        if (buttonPrev != null)
        {
            // RemoveAllListeners leaves Inspector-wired (persistent) listeners, so those are switched off
            // too: one click never fires Prev or Next twice.
            buttonPrev.onClick.RemoveAllListeners();
            for (int i = 0; i < buttonPrev.onClick.GetPersistentEventCount(); i++)
                buttonPrev.onClick.SetPersistentListenerState(i, UnityEventCallState.Off);
            buttonPrev.onClick.AddListener(Prev);
        }

        if (buttonNext != null)
        {
            buttonNext.onClick.RemoveAllListeners();
            for (int i = 0; i < buttonNext.onClick.GetPersistentEventCount(); i++)
                buttonNext.onClick.SetPersistentListenerState(i, UnityEventCallState.Off);
            buttonNext.onClick.AddListener(Next);
        }
    }

    private void Start()
    {
        // 关键：不依赖你在 Inspector 里有没有先把某个 panel 设为 Active
        // 不管 defaultIndex 是多少，都会强制刷新一次（保证只显示一个 + Mark 正确）
        if (tabs == null || tabs.Length == 0)
        {
            // Hides every panel and mark so that Inspector-time active states cannot leave two
            // panels visible.
            ApplyVisualState(-1);
            return;
        }

        if (defaultIndex >= 0 && defaultIndex < tabs.Length)
        {
            SelectTab(defaultIndex, force: true);
        }
        else
        {
            // 没有默认项就全部关掉
            ApplyVisualState(-1);
        }
    }

    /// <summary>向左切换（按钮调用）</summary>
    public void Prev()
    {
        Step(-1);
    }

    /// <summary>向右切换（按钮调用）</summary>
    public void Next()
    {
        Step(+1);
    }

    /// <summary>dir: -1=prev, +1=next</summary>
    public void Step(int dir)
    {
        if (tabs == null || tabs.Length == 0) return;

        // 如果当前没有任何选中（不该发生），就回到 defaultIndex
        if (currentIndex < 0)
        {
            // Clamping means an out-of-range defaultIndex (including -1) opens tab 0 or the last
            // tab rather than nothing.
            int start = Mathf.Clamp(defaultIndex, 0, tabs.Length - 1);
            SelectTab(start, force: true);
            return;
        }

        // Any non-negative dir counts as +1 and any negative one as -1, so larger values never
        // skip tabs.
        int next = currentIndex + (dir >= 0 ? 1 : -1);

        if (loop)
        {
            // 循环：到尾部再按右 -> 回到头部；到头部再按左 -> 回到尾部
            if (next < 0) next = tabs.Length - 1;
            if (next >= tabs.Length) next = 0;
        }
        else
        {
            // 不循环：限制在范围内
            next = Mathf.Clamp(next, 0, tabs.Length - 1);
        }

        // In non-loop mode at an end, the clamped next equals currentIndex, so with allowReselect
        // false the call is a no-op.
        SelectTab(next, force: allowReselect);
    }

    /// <summary>按索引选择一个 Tab（可以给其它脚本调用）</summary>
    public void SelectTab(int index)
    {
        SelectTab(index, force: false);
    }

    private void SelectTab(int index, bool force)
    {
        if (tabs == null || tabs.Length == 0) return;
        if (index < 0 || index >= tabs.Length) return;

        // Without force, re-selecting the current index does nothing unless allowReselect is set;
        // force: true re-applies the visuals even when the index is unchanged.
        if (!force && !allowReselect && currentIndex == index) return;

        currentIndex = index;
        ApplyVisualState(currentIndex);
        UpdateArrowInteractable();
    }

    private void ApplyVisualState(int activeIndex)
    {
        // Sets every tab each time, so exactly one panel and mark are active, or none when
        // activeIndex is -1.
        for (int i = 0; i < tabs.Length; i++)
        {
            bool isActive = (i == activeIndex);

            if (tabs[i].panel != null)
                tabs[i].panel.SetActive(isActive);

            if (tabs[i].markGO != null)
                tabs[i].markGO.SetActive(isActive);
        }
    }

    /// <summary>
    /// 不循环时，用 interactable=false 来实现“已经到头就不可再按”。
    /// </summary>
    private void UpdateArrowInteractable()
    {
        // When looping, arrows stay interactable; they are never re-enabled here if loop is
        // switched on after being off.
        if (loop) return;

        if (buttonPrev != null)
            buttonPrev.interactable = (currentIndex > 0);

        if (buttonNext != null)
            buttonNext.interactable = (currentIndex < tabs.Length - 1);
    }

    /// <summary>
    /// 可选：通过 panel 名字找到对应 index 并打开（名字需要与 panel GameObject 的 name 一致）
    /// </summary>
    public void SelectByPanelName(string panelName)
    {
        if (string.IsNullOrEmpty(panelName)) return;
        if (tabs == null) return;

        for (int i = 0; i < tabs.Length; i++)
        {
            if (tabs[i].panel != null && tabs[i].panel.name == panelName)
            {
                // Forced, so the named panel is re-applied even when it is already selected.
                SelectTab(i, force: true);
                return;
            }
        }

        Debug.LogWarning($"[PanelTabController] 未找到名为 {panelName} 的 panel");
    }
}
