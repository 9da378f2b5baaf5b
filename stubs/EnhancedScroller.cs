// Stand-in for the EnhancedScroller asset (EnhancedUI.EnhancedScroller): a horizontal, recycling, snapping cell scroller.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public int dataIndex;
        [NonSerialized] internal EnhancedScrollerCellView prefab;
    }

    /// <summary>
    /// Cells lie side by side, sized by the delegate; the visible ones are asked of the delegate and
    /// recycled per prefab, and named "Cell n" after their data index. The viewport width is the scroller's RectTransform width.
    /// </summary>
    public class EnhancedScroller : MonoBehaviour
    {
        public IEnhancedScrollerDelegate Delegate { get; set; }
        public Action onSnapDone;
        public Action onBeginDrag;
        public float ScrollPosition { get; set; }

        readonly List<EnhancedScrollerCellView> active = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> recycled = new List<EnhancedScrollerCellView>();
        [NonSerialized] List<float> offsets = new List<float>();

        float ViewportWidth { get { return GetComponent<RectTransform>().rect.width; } }

        public void ReloadData()
        {
            offsets = new List<float> { 0 };
            int count = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++) offsets.Add(offsets[i] + Delegate.GetCellViewSize(this, i));
            Refresh();
        }

        public void JumpToDataIndex(int dataIndex)
        {
            if (offsets.Count < 2) return;
            // Jumps at once to the start of the cell, clamped to the data; EnhancedScroller's
            // JumpToDataIndex also takes scroller and cell offsets and an optional tween, which
            // this stub lacks.
            ScrollPosition = offsets[Math.Max(0, Math.Min(dataIndex, offsets.Count - 2))];
            Refresh();
            if (onSnapDone != null) onSnapDone();
        }

        public int GetCellViewIndexAtPosition(float position)
        {
            int last = offsets.Count - 2;
            for (int i = 0; i < last; i++) if (position < offsets[i + 1]) return i;
            return Math.Max(0, last);
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView view = recycled.FirstOrDefault(v => v.prefab == cellPrefab);
            if (view != null) recycled.Remove(view);
            else
            {
                view = Instantiate(cellPrefab);
                view.prefab = cellPrefab;
                view.transform.SetParent(transform, false);
            }
            view.gameObject.SetActive(true);
            return view;
        }

        /// <summary>Host-side: the player drags the content by this many pixels; the cell under the centre then snaps to the centre.</summary>
        public void Drag(float pixels)
        {
            if (onBeginDrag != null) onBeginDrag();
            int centre = GetCellViewIndexAtPosition(ScrollPosition - pixels + ViewportWidth / 2);
            ScrollPosition = (offsets[centre] + offsets[centre + 1]) / 2 - ViewportWidth / 2;
            Refresh();
            if (onSnapDone != null) onSnapDone();
        }

        void Refresh()
        {
            foreach (EnhancedScrollerCellView view in active.Where(v => v))
            {
                view.gameObject.SetActive(false);
                recycled.Add(view);
            }
            active.Clear();
            for (int i = 0; i < offsets.Count - 1; i++)
            {
                if (offsets[i + 1] <= ScrollPosition || offsets[i] >= ScrollPosition + ViewportWidth) continue;
                // Cell index and data index are both i, since this stub has no looping; in
                // EnhancedScroller, looping can make the two differ.
                EnhancedScrollerCellView view = Delegate.GetCellView(this, i, i);
                view.name = "Cell " + i;
                view.dataIndex = i;
                view.transform.localPosition = new Vector3(offsets[i] - ScrollPosition, 0, 0);
                active.Add(view);
            }
        }
    }
}
