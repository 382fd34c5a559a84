/*
 * Shows the units whose status is Bought as a horizontal row of controllers under itemsParent, and
 * keeps only a window of that row active while it scrolls. UpdateItems builds or reuses one
 * controller per unit, sizes the parent to fit them and sets the first window through
 * UpdateVisibleItems. The scroll listeners added in Init then call UpdateActiveOnScroll. That
 * method treats the stored left and right bounds of the row as the previous window, shifts it by
 * the number of item widths moved, and stores the new bounds.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
  public class WndRecovery : ARController
  {
    [SerializeField] private int spacing = 20;
    [SerializeField] private int itemSize = 320;

    [SerializeField] private ARController scrollCont;
    [SerializeField] private RectTransform itemsParent;
    [SerializeField] private ScrollRect scroll;

    [SerializeField] private ARController scrollCont2;
    [SerializeField] private RectTransform itemsParent2;
    [SerializeField] private ScrollRect scroll2;

    private List<ARController> items = new List<ARController>();
    private List<IUIItemBottom> content = new List<IUIItemBottom>();

    private List<ARController> items2 = new List<ARController>();
    private List<IUIItemBottom> content2 = new List<IUIItemBottom>();

    private int leftVisibleItem;
    private int rightVisibleItem;

    private int leftVisibleItem2;
    private int rightVisibleItem2;

    [SerializeField] private ARController line1Item1;
    [SerializeField] private ARController line1Item2;
    [SerializeField] private ARController line1Item3;

    [SerializeField] private ARController line2Item1;
    [SerializeField] private ARController line2Item2;
    [SerializeField] private ARController line2Item3;

    protected override void Init()
    {
      scroll.onValueChanged.AddListener(OnScroll);
      scroll2.onValueChanged.AddListener(OnScroll2);

      UpdateItems();
    }

    private void UpdateVisibleItems()
    {
      // Every item is switched on first, and only those past rightVisibleItem are switched off
      // below, so items before the left index stay active.
      for (int i = 0; i < items.Count; i++)
        items[i].gameObject.SetActive(true);

      // With the defaults length is 340. At anchoredPosition.x = -1860 the left index is (1860 -
      // 500) / 340 = 4. A scaled screen width of 1920 gives 1920 / 340 = 5 in integer division, so
      // the right index is 4 + 5 + 2 = 11.
      int length = itemSize + spacing;
      leftVisibleItem = (int) Mathf.Max(0, -(itemsParent.anchoredPosition.x + 500) / length);
      rightVisibleItem = leftVisibleItem + (int) (Screen.width * PSYGUI.ResolutionScale) / length + 2;
      for (int i = rightVisibleItem + 1; i < items.Count; i++)
        items[i].gameObject.SetActive(false);
    }

    private void OnScroll(Vector2 v)
    {
      UpdateActiveOnScroll(0);
    }

    private void OnScroll2(Vector2 v)
    {
      UpdateActiveOnScroll(1);
    }

    private void UpdateActiveOnScroll(int index)
    {
      int left = index != 0 ? leftVisibleItem2 : leftVisibleItem;
      int right = index != 0 ? rightVisibleItem2 : rightVisibleItem;

      List<ARController> _items = index != 0 ? items2 : items;


      int length = itemSize + spacing;

      int left_ = (int) Mathf.Max(0, -((index != 0 ? itemsParent2.anchoredPosition.x : itemsParent.anchoredPosition.x) + 500) / length);
      int right_ = (int) Mathf.Min(left_ + (Screen.width * PSYGUI.ResolutionScale) / length + 2f, _items.Count - 1);

      int delta = left_ - left;

      if (delta == 0)
        return;

      if (delta > 0)
      {
        // Moving right, each step hides the item leaving on the left and shows the one entering
        // past the old right bound. For example, with left 4 and right 11, a new left of 6 hides
        // items 4 and 5 and shows items 12 and 13.
        for (int i = 0; i < left_ - left; i++)
        {
          if (left + i <= _items.Count - 1)
          {
            _items[left + i].gameObject.SetActive(false);
            // With a gamepad, interactable follows the same on or off state as the object.
            if (ARGUEManager.IsGamepad)
            {
              _items[left + i].selectable.interactable = false;
            }
          }

          if (right + i + 1 < _items.Count)
          {
            _items[right + i + 1].gameObject.SetActive(true);
            if (ARGUEManager.IsGamepad)
            {
              _items[right + i + 1].selectable.interactable = true;
            }
          }
        }
      }
      else if (delta < 0)
      {
        for (int i = 0; i < left - left_; i++)
        {
          if (left - i - 1 <= _items.Count - 1)
          {
            _items[left - i - 1].gameObject.SetActive(true);
            if (ARGUEManager.IsGamepad)
            {
              _items[left - i - 1].selectable.interactable = true;
            }
          }

          if (right - i < _items.Count)
          {
            _items[right - i].gameObject.SetActive(false);
            if (ARGUEManager.IsGamepad)
            {
              _items[right - i].selectable.interactable = false;
            }
          }
        }
      }

      switch (index)
      {
        // The stored right bound is recomputed from the new left index, so it can pass the last
        // item index; the loops above check the count before indexing.
        case 0:
          leftVisibleItem = left_;
          rightVisibleItem = left_ + (int) (Screen.width * PSYGUI.ResolutionScale) / length + 2;
          break;
        case 1:
          leftVisibleItem2 = left_;
          rightVisibleItem2 = left_ + (int) (Screen.width * PSYGUI.ResolutionScale) / length + 2;
          break;
      }
    }

    protected override void OnChildClick(PSYViewEventArgs e)
    {
      switch (e.item)
      {
        case PSYItem.Button:
          switch (e.index)
          {
            case 0:
              break;
          }
          break;
      }
    }

    private void UpdateItems()
    {
      // Units are cast to IUIItemBottom and filtered in reverse, so RemoveAt does not shift
      // entries that are not yet checked.
      content = ARGUEStatic.Units.Cast<IUIItemBottom>().ToList();

      for (int i = content.Count - 1; i >= 0; i--)
        if (content[i].Status != Status.Bought)
          content.RemoveAt(i);

      for (int i = 0; i < content.Count; i++)
      {
        if (items.Count > i)
        {
          SetItem(i, content[i]);
        }
        else
        {
          AddItem(content[i]);
        }
      }

      if (content.Count < items.Count)
      {
        for (int i = items.Count - 1; i >= content.Count; i--)
        {
          items[i].view.Kill();
          items.RemoveAt(i);
        }
      }

      // The width holds n items and n + 1 gaps; for example, 3 items give 3 * 320 + 4 * 20 = 1040.
      itemsParent.sizeDelta = new Vector2(itemSize * items.Count + spacing * (items.Count + 1), 0);
      UpdateVisibleItems();
    }

    private void SetItem(int index, IUIItem content)
    {
      items[index].Set(content.ToParam());
    }

    private void AddItem(IUIItemBottom content)
    {
      ARController item = (ARController) scrollCont.AddChild(PSYItem.Bottom, itemsParent);

      // The position uses items.Count before the Add below, so the new item lands right after the
      // last one: at 20 for the first item and at 360 for the second.
      item.transform.localPosition = new Vector3(spacing + (itemSize + spacing) * items.Count, 0, 0);
      item.view.index = items.Count;

      items.Add(item);

      if (items.Count == 1)
        item.tutorialID = 4;

      item.Set(content.ToParam());
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      // Tweens held in the list are killed along with the window.
      for (int i = 0; i < tweens.Count; i++)
        tweens[i].Kill();
    }

    private List<Tweener> tweens = new List<Tweener>();
  }
}
