/*
 * Lays out a list of fixed-size items on a canvas and keeps only the items near the scroll
 * position in the visual tree. In horizontal mode, items stack top to bottom into a column until
 * the control's height is full, then continue in a new column to the right; in vertical mode they
 * form one column. Each layout pass records which column or item covers each whole pixel along the
 * scroll axis. On every scroll, resize or change, ItemsView looks up the current offset in that
 * map, loads a range of columns or items around it, and uses ItemsViewSegment to unload those that
 * fell out of the previous range. ItemsViewItem and ItemsViewColumn attach or detach item content
 * when their loaded flag changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using GALDELIX.Common.Core;

namespace GALDELIX.Common.Controls
{
  public sealed class ItemsView : Canvas
  {
    /// <summary>
    /// Counter for debouncing size changes: each SizeChanged increments it, and a delayed relayout
    /// runs only if no later change has incremented it again.
    /// </summary>
    private int session = 0;
    private ScrollViewer ScrollViewer;
    private Orientation _orientation;
    /// <summary>
    /// Distance in pixels kept loaded on each side of the scroll offset; CheckVirtWidth sets it to
    /// twice the larger window dimension.
    /// </summary>
    private double LoadedSegmentWidth;

    /// <summary>
    /// Columns of the horizontal layout in left-to-right order. In horizontal mode, the loaded
    /// segment and the pixel map hold indexes into this list.
    /// </summary>
    private readonly List<ItemsViewColumn> _virtColumns;
    /// <summary>
    /// Inclusive index range of columns (horizontal) or items (vertical) currently loaded; reset to
    /// the empty (0, -1) on every full relayout or clear.
    /// </summary>
    private ItemsViewSegment _loadedSegment;
    /// <summary>
    /// Maps each whole pixel along the scroll axis to the index of the column or item covering it.
    /// Where two neighbours share a boundary pixel, the one laid out later wins, because it is
    /// written last.
    /// </summary>
    private readonly Dictionary<int, int> _thresholdPointIndexes;

    /// <summary>
    /// Items in display order; ItemsCollection returns this same list, not a copy.
    /// </summary>
    public readonly List<ItemsViewItem> _itemsCollection;
    public List<ItemsViewItem> ItemsCollection
    {
      get { return _itemsCollection; }
    }

    private Thickness _padding;

    public List<ItemsViewColumn> VirtColumns
    {
      get { return _virtColumns; }
    }

    public Thickness Padding
    {
      get { return _padding; }
      // Keeps Padding and mirrors it into Margin with the right side halved and rounded to a whole
      // number. Math.Round rounds halves to even, so a Right of 25 gives 12 and 27 gives 14.
      // Horizontal layout then adds Margin.Right after the last column and subtracts Margin.Bottom
      // from the usable height.
      set
      {
        _padding = value;
        Margin = new Thickness(value.Left, value.Top, Convert.ToInt32(Math.Round(Convert.ToDouble(value.Right / 2))), value.Bottom);
      }
    }
    /// <summary>
    /// Added to the ScrollViewer offset before the lookup, so the loaded range can be centred
    /// somewhere other than the scroll position.
    /// </summary>
    public double DeltaOffset { get; set; }

    /// <summary>
    /// The items seen as a list's containers: by index and back.
    /// </summary>
    public ItemsViewContainers ItemsControlObject => new ItemsViewContainers(_itemsCollection);

    /// <summary>
    /// The shown items as one collection (a copy). Setting a collection of items shows them in
    /// place of the present ones; anything else, e.g. an empty string, leaves the view empty.
    /// </summary>
    public object ItemsSource
    {
      get { return _itemsCollection.ToList(); }
      set
      {
        // Clearing first means that even a null value empties the view. ClearItems does nothing
        // while no ScrollViewer is attached, so before that point new items are added after the
        // old ones.
        ClearItems();
        var items = value as IEnumerable<ItemsViewItem>;
        if (items != null)
          AddItems(items.ToList());
      }
    }

    /// <summary>
    /// Makes the item of an index, for ItemsCount.
    /// </summary>
    public Func<int, ItemsViewItem> ItemGetter { get; set; }

    /// <summary>
    /// The number of items. Setting it shows ItemGetter's items 0 .. value - 1 in place of the
    /// present ones.
    /// </summary>
    public int ItemsCount
    {
      get { return _itemsCollection.Count; }
      set
      {
        ClearItems();
        // Each index 0 .. value - 1 goes through ItemGetter. A value of 0 only clears, a negative
        // value makes Enumerable.Range throw, and a null ItemGetter makes Select throw
        // ArgumentNullException.
        AddItems(Enumerable.Range(0, value).Select(ItemGetter).ToList());
      }
    }

    /// <summary>
    /// The item showing the message with the given id, or null.
    /// </summary>
    public ItemsViewItem GetByContent(int id)
    {
      return _itemsCollection.FirstOrDefault(i => i.Content is GALDELIX.Interface.Messages.MessagesMessage m && m.id == id);
    }

    /// <summary>
    /// An empty horizontal list. The ScrollViewer it loads by is the one handed to
    /// InitializeWithScrollViewer, or else, once it is loaded, the nearest one around it.
    /// </summary>
    public ItemsView()
    {
      _itemsCollection = new List<ItemsViewItem>();
      _virtColumns = new List<ItemsViewColumn>();
      _thresholdPointIndexes = new Dictionary<int, int>();
      _loadedSegment = new ItemsViewSegment();
      // Setting the property also sets VerticalAlignment. CheckVirtWidth runs before any layout,
      // so loading has a distance from the start.
      Orientation = Orientation.Horizontal;
      CheckVirtWidth();

      // With a ScrollViewer already given, only a load is needed; otherwise the handler walks up
      // the visual tree to the nearest ScrollViewer ancestor. If there is none, nothing is ever
      // loaded, because PerformLoadUnload2 returns at once without a ScrollViewer.
      SizeChanged += OnSizeChanged;
      Loaded += (o, e) =>
      {
        if (ScrollViewer != null)
        {
          PerformLoadUnload2(true);
          return;
        }
        DependencyObject parent = VisualTreeHelper.GetParent(this);
        while (parent != null && !(parent is ScrollViewer))
          parent = VisualTreeHelper.GetParent(parent);
        if (parent != null)
          InitScr((ScrollViewer)parent);
      };
    }

    void InitScr(ScrollViewer viewer)
    {
      InitializeWithScrollViewer(viewer);
      PerformLoadUnload2(true);
    }
    /// <summary>
    /// Example: a 1280 by 720 window gives 2560 pixels on each side of the offset. Recomputed on
    /// each debounced resize.
    /// </summary>
    void CheckVirtWidth()
    {
      System.Double w = StaticObjects.Window.Width;
      LoadedSegmentWidth = (w > StaticObjects.Window.Height ? w : StaticObjects.Window.Height) * 2;
    }
    /// <summary>
    /// Subscribes to ViewChanged so every scroll triggers a load, but loads nothing itself; InitScr
    /// and the Loaded handler do that after calling it.
    /// </summary>
    public void InitializeWithScrollViewer(ScrollViewer sv)
    {
      ScrollViewer = sv;
      ScrollViewer.ViewChanged += OnViewChanged;
    }
    /// <summary>
    /// Inserting anywhere but the end shifts every later item, so the whole layout is rebuilt. A
    /// negative index or an empty list is ignored; an index past the end makes InsertRange throw.
    /// </summary>
    public void InsertItems(int index, List<ItemsViewItem> itemsToBeAdded)
    {
      if (itemsToBeAdded.Count == 0 || index < 0)
        return;
      _itemsCollection.InsertRange(index, itemsToBeAdded);
      RearrangeAllItems();
    }
    /// <summary>
    /// Appends to the end without rebuilding earlier columns: the last column is reopened so that
    /// new items can fill its remaining height.
    /// </summary>
    public void AddItems(List<ItemsViewItem> itemsToBeAdded)
    {
      if (itemsToBeAdded.Count == 0)
        return;
      switch (_orientation)
      {
        case Orientation.Horizontal :
        {
          double containerHeight;
          ItemsViewColumn tempColumn;

          // UpdateLayout forces a layout pass so that ActualHeight reflects the current size
          // before it caps the column height.
          UpdateLayout();
          containerHeight = ActualHeight - Margin.Bottom;
          tempColumn = new ItemsViewColumn();

          // The last column is reused and its height recomputed from its items, since the previous
          // call's tempColumn was only a local. Its IsAdded is already true, so it is not added
          // twice.
          if (_virtColumns.Count > 0)
          {
            tempColumn = _virtColumns[_virtColumns.Count - 1];
            tempColumn.CalculatedHeight = 0;
            foreach (var i in tempColumn.VirtItems)
            {
              tempColumn.CalculatedHeight += i.FixedHeight + i.Margin.Bottom;
            }
          }

          for (var index = 0; index < itemsToBeAdded.Count; index++)
          {
            var tempItem = itemsToBeAdded[index];
            // A column closes when the next item would overflow it. Example: with a height of 600
            // and items 200 high with no bottom margin, items land at 0, 200 and 400; the fourth
            // (600 + 200 > 600) starts a column at the first column's offset plus its width.
            if (tempColumn.CalculatedHeight + tempItem.FixedHeight + tempItem.Margin.Bottom > containerHeight)
            {
              if (!tempColumn.IsAdded)
              {
                _virtColumns.Add(tempColumn);
                tempColumn.IsAdded = true;
              }

              // A closed column is written into the pixel map over its full width, from its left
              // edge to left edge + width inclusive.
              foreach (var point in GetCoveredPoints(tempColumn.HorizontalOffset, tempColumn.HorizontalOffset + tempColumn.Width))
              {
                _thresholdPointIndexes[point] = _virtColumns.Count - 1;
              }

              tempColumn = new ItemsViewColumn { HorizontalOffset = tempColumn.HorizontalOffset + tempColumn.Width };
            }

            // Each item sits at the column's running height and left edge; the column widens to
            // fit its widest item plus right margin.
            SetTop(tempItem.View, tempColumn.CalculatedHeight);
            SetLeft(tempItem.View, tempColumn.HorizontalOffset);
            tempColumn.CalculatedHeight += tempItem.FixedHeight + tempItem.Margin.Bottom;
            if ((tempItem.FixedWidth + tempItem.Margin.Right) > tempColumn.Width)
            {
              tempColumn.Width = tempItem.FixedWidth + tempItem.Margin.Right;
            }
            tempColumn.VirtItems.Add(tempItem);
            _itemsCollection.Add(tempItem);

            // The last item also closes its column, so the final column is registered and mapped,
            // and tempColumn moves to where a next column would start.
            if ((index + 1) == itemsToBeAdded.Count)
            {
              if (!tempColumn.IsAdded)
              {
                _virtColumns.Add(tempColumn);
                tempColumn.IsAdded = true;
              }

              foreach (var point in GetCoveredPoints(tempColumn.HorizontalOffset, tempColumn.HorizontalOffset + tempColumn.Width))
              {
                _thresholdPointIndexes[point] = _virtColumns.Count - 1;
              }

              tempColumn = new ItemsViewColumn { HorizontalOffset = tempColumn.HorizontalOffset + tempColumn.Width };
            }
          }
          // The canvas ends where a next column would begin, plus Margin.Right; this width gives
          // the ScrollViewer its extent.
          Width = tempColumn.HorizontalOffset + Margin.Right;
        }
          break;
        case Orientation.Vertical :
        {
          double temp = 0;
          if (_itemsCollection.Count > 0)
          {
            // Vertical items start below the sum of the existing FixedHeights.
            temp = _itemsCollection.Sum((vi) => { return vi.FixedHeight; });
          }

          foreach (ItemsViewItem item in itemsToBeAdded)
          {
            // Margin.Top moves an item down without adding to the running total, so the next item
            // still starts FixedHeight below this one's start.
            SetTop(item.View, temp + item.Margin.Top);
            _itemsCollection.Add(item);
            // Pixels from the item's start to start + FixedHeight map to its index in the
            // collection.
            foreach (var point in GetCoveredPoints(temp, temp + item.FixedHeight))
            {
              _thresholdPointIndexes[point] = _itemsCollection.Count - 1;
            }
            temp += item.FixedHeight;
          }
          Height = temp;
        }
          break;
      }
      // A load follows every change, so new items near the offset appear at once.
      PerformLoadUnload2(true);
    }



    /// <summary>
    /// Finds the column or item under the scroll offset and widens that into a range reaching
    /// LoadedSegmentWidth on both sides. It then puts the range's views into Children and takes out
    /// those of the previous range that fall outside it. Does nothing when there are no items or no
    /// ScrollViewer.
    /// </summary>
    private void PerformLoadUnload2(bool isToLoad)
    {
      if (_itemsCollection.Count == 0 || ScrollViewer == null)
        return;

      double nrOffset = _orientation == Orientation.Horizontal ?
          ScrollViewer.HorizontalOffset + DeltaOffset :
          ScrollViewer.VerticalOffset + DeltaOffset;

      int newLowerBound, newUpperBound;
      bool isNeededToLoad = false;

      if (isToLoad || _loadedSegment.IsEmpty)
      {
        isNeededToLoad = true;
      }
      else
      {
        newLowerBound = _loadedSegment.LowerBound;
        newUpperBound = _loadedSegment.UpperBound;
        switch (_orientation)
        {
          case Orientation.Horizontal :
            {
                double begin = _virtColumns[newLowerBound].HorizontalOffset;
                double end = (_virtColumns[newUpperBound].HorizontalOffset + _virtColumns[newUpperBound].Width);
                if (nrOffset - begin < 500 || end - nrOffset < 1500)
                {
                  isNeededToLoad = true;
                }
            }
            break;
          case Orientation.Vertical :
            {
              double begin = Canvas.GetTop(_itemsCollection[newLowerBound].View);
              double end = Canvas.GetTop(_itemsCollection[newUpperBound].View) + _itemsCollection[newUpperBound].FixedHeight;
              if (nrOffset - begin < 500 || end - nrOffset < 1500)
              {
                isNeededToLoad = true;

              }
            }
            break;
        }

      }

      if (isNeededToLoad)
      {
        // The offset is truncated to a whole pixel to match the map's keys. An offset not found in
        // the map gives -1, and the search then starts at index 0.
        int nrOffsetFl = (int)Math.Floor(nrOffset - nrOffset % 1);
        int existingIndex = _thresholdPointIndexes.ContainsKey(nrOffsetFl) ? _thresholdPointIndexes[nrOffsetFl] : -1;

        newUpperBound = newLowerBound = existingIndex < 0 ? 0 : existingIndex;

        switch (_orientation)
        {
          case Orientation.Horizontal :
          {
            double dLeft = LoadedSegmentWidth;
            double dRight = LoadedSegmentWidth;
            // The lower bound walks left while a column's left edge is within dLeft behind the
            // offset; the upper bound walks right while its left edge is within dRight ahead.
            // Example: offset 5000, 300-wide columns and 2560 per side start at column 16 (4800),
            // stop lowering at column 8 (5000 - 2400 = 2600) and stop raising at column 26 (7800 -
            // 5000 = 2800).
            while (newLowerBound > 0 && (nrOffset - _virtColumns[newLowerBound].HorizontalOffset < dLeft))
              newLowerBound--;
            while (newUpperBound < _virtColumns.Count - 1 && (_virtColumns[newUpperBound].HorizontalOffset - nrOffset < dRight))
              newUpperBound++;
          }
          break;
          case Orientation.Vertical :
          {
            double dLeft = LoadedSegmentWidth;
            double dRight = LoadedSegmentWidth;
            // Vertical mode does the same over item tops, which include Margin.Top.
            while (newLowerBound > 0 && (nrOffset - Canvas.GetTop(_itemsCollection[newLowerBound].View) < dLeft))
              newLowerBound--;
            while (newUpperBound < _itemsCollection.Count - 1 && (Canvas.GetTop(_itemsCollection[newUpperBound].View) - nrOffset < dRight))
              newUpperBound++;
          }
          break;
        }

          var newSegment = new ItemsViewSegment(newLowerBound, newUpperBound);
          ItemsViewSegment thisMinusOther1, thisMinusOther2, intersection, otherMinusThis1, otherMinusThis2;
          // Only otherMinusThis1 and otherMinusThis2 are used: the parts of the old segment
          // outside the new one, which are unloaded.
          newSegment.CompareToSegment(_loadedSegment, out thisMinusOther1, out thisMinusOther2, out intersection, out otherMinusThis1, out otherMinusThis2);

          if (isToLoad)
          {
            // Every index in the new range is loaded, including those loaded before.
            // Children.Contains keeps a view from being added twice, and item.IsVLoaded only adds
            // content to an empty View.
            for (int i = newSegment.LowerBound; i <= newSegment.UpperBound; i++)
            {
              switch (_orientation)
              {
                case Orientation.Horizontal :
                  {
                    var vCol = _virtColumns[i];
                    // SetIsVLoaded sets only the column's flag, because the loop below both adds
                    // each view to Children and loads its content, which the IsVLoaded setter
                    // would not do.
                    vCol.SetIsVLoaded(true);
                    foreach (var item in vCol.VirtItems)
                    {
                      if (!Children.Contains(item.View))
                        Children.Add(item.View);
                      item.IsVLoaded = true;
                    }
                  }
                  break;
                case Orientation.Vertical :
                  {
                    var vItem = _itemsCollection[i];
                    vItem.IsVLoaded = true;
                    if (!Children.Contains(vItem.View))
                      Children.Add(vItem.View);
                  }
                  break;
              }
            }
          }

          // Loading touches only the new range and unloading only the old range outside it, so no
          // view is removed and re-added in the same pass.
          UnloadColumnsInSegment(otherMinusThis1);
          UnloadColumnsInSegment(otherMinusThis2);
          _loadedSegment = newSegment;
      }
    }
    /// <summary>
    /// Detaches the item's content and view, then lays out all items again, since every position
    /// after it changes. An item not in the list still triggers a relayout.
    /// </summary>
    public void RemoveItem(ItemsViewItem itemToBeRemoved)
    {
      if (itemToBeRemoved == null)
        return;

      itemToBeRemoved.IsVLoaded = false;
      if (Children.Contains(itemToBeRemoved.View))
        Children.Remove(itemToBeRemoved.View);
      _itemsCollection.Remove(itemToBeRemoved);
      RearrangeAllItems();
    }

    public void RemoveItems(List<ItemsViewItem> items)
    {
      // Each item is unloaded and removed; a single relayout runs after all of them.
      if (items.Count == 0)
        return;

      foreach (var item in items)
      {
        item.IsVLoaded = false;
        if (Children.Contains(item.View))
          Children.Remove(item.View);
        _itemsCollection.Remove(item);
      }
      RearrangeAllItems();
    }

    /// <summary>
    /// Takes item out of the list if present and inserts it at index, so for a listed item this is
    /// a move. The item already at index stays and shifts one place on. index counts positions
    /// after the removal; past the end, InsertRange throws.
    /// </summary>
    public void ReplaceItem(int index, ItemsViewItem item)
    {
      if (item == null || index < 0)
        return;

      // Unloading clears the item's content; the relayout's load puts it back if the item lands in
      // the loaded range.
      item.IsVLoaded = false;
      if (Children.Contains(item.View))
        Children.Remove(item.View);
      _itemsCollection.Remove(item);
      _itemsCollection.InsertRange(index, new List<ItemsViewItem> { item });
      RearrangeAllItems();
    }

    /// <summary>
    /// Rebuilds every position, the column list and the pixel map from the current collection,
    /// resets the loaded segment, and loads around the offset. The horizontal branch follows
    /// AddItems step by step, starting from an empty first column.
    /// </summary>
    public void RearrangeAllItems()
    {
      switch (_orientation)
      {
        case Orientation.Horizontal :
        {
          double containerHeight;
          ItemsViewColumn tempColumn;

          UpdateLayout();
          containerHeight = ActualHeight - Margin.Bottom;
          tempColumn = new ItemsViewColumn();

          _virtColumns.Clear();
          _thresholdPointIndexes.Clear();
          _loadedSegment = new ItemsViewSegment();

          for (var index = 0; index < _itemsCollection.Count; index++)
          {
            var tempItem = _itemsCollection[index];
            if (tempColumn.CalculatedHeight + tempItem.FixedHeight + tempItem.Margin.Bottom > containerHeight)
            {
              if (!tempColumn.IsAdded)
              {
                _virtColumns.Add(tempColumn);
                tempColumn.IsAdded = true;
              }

              foreach (var point in GetCoveredPoints(tempColumn.HorizontalOffset, tempColumn.HorizontalOffset + tempColumn.Width))
              {
                _thresholdPointIndexes[point] = _virtColumns.Count - 1;
              }

              tempColumn = new ItemsViewColumn { HorizontalOffset = tempColumn.HorizontalOffset + tempColumn.Width };
            }

            SetTop(tempItem.View, tempColumn.CalculatedHeight);
            SetLeft(tempItem.View, tempColumn.HorizontalOffset);
            tempColumn.CalculatedHeight += tempItem.FixedHeight + tempItem.Margin.Bottom;
            if ((tempItem.FixedWidth + tempItem.Margin.Right) > tempColumn.Width)
            {
              tempColumn.Width = tempItem.FixedWidth + tempItem.Margin.Right;
            }
            tempColumn.VirtItems.Add(tempItem);

            if ((index + 1) == _itemsCollection.Count)
            {
              if (!tempColumn.IsAdded)
              {
                _virtColumns.Add(tempColumn);
                tempColumn.IsAdded = true;
              }

              foreach (var point in GetCoveredPoints(tempColumn.HorizontalOffset, tempColumn.HorizontalOffset + tempColumn.Width))
              {
                _thresholdPointIndexes[point] = _virtColumns.Count - 1;
              }

              tempColumn = new ItemsViewColumn { HorizontalOffset = tempColumn.HorizontalOffset + tempColumn.Width };
            }
          }
          Width = tempColumn.HorizontalOffset + Margin.Right;
        }
          break;
        case Orientation.Vertical :
        {
          // Vertical mode uses no columns; clearing the list removes any columns left from a
          // horizontal layout.
          UpdateLayout();
          _virtColumns.Clear();
          _thresholdPointIndexes.Clear();
          _loadedSegment = new ItemsViewSegment();

          double temp = 0;
          int itemIndex = 0;
          foreach (var item in _itemsCollection)
          {
            SetTop(item.View, temp + item.Margin.Top);
            foreach (var point in GetCoveredPoints(temp, temp + item.FixedHeight))
            {
              _thresholdPointIndexes[point] = itemIndex;
            }
            temp += item.FixedHeight;
            itemIndex++;
          }
          Height = temp;
        }
          break;
      }
      PerformLoadUnload2(true);
    }

    /// <summary>
    /// Unloads an inclusive index range; for an empty segment (UpperBound &lt; LowerBound) the loop
    /// does not run. Horizontal mode removes every view of each column, and vertical mode removes
    /// single item views.
    /// </summary>
    private void UnloadColumnsInSegment(ItemsViewSegment segment)
    {
      for (int i = segment.LowerBound; i <= segment.UpperBound; i++)
      {
        switch (_orientation)
        {
          case Orientation.Horizontal :
            {
              var vCol = _virtColumns[i];
              vCol.SetIsVLoaded(false);
              foreach (var item in vCol.VirtItems)
              {
                Children.Remove(item.View);
                item.IsVLoaded = false;
              }
            }
            break;
          case Orientation.Vertical :
            {
              var vItem = _itemsCollection[i];
              vItem.IsVLoaded = false;
              Children.Remove(vItem.View);
            }
            break;
        }
      }
    }

    /// <summary>
    /// Returns every whole number from from to to, inclusive. Example: 10.5 to 13.2 gives 11, 12
    /// and 13; 0 to 300 gives 0 .. 300, so neighbours share their boundary pixel; 10.5 to 10.7
    /// gives nothing.
    /// </summary>
    private static IEnumerable<int> GetCoveredPoints(double from, double to)
    {
      var res = new List<int>();
      for (double x = (from - from % 1); x <= to; x++)
      {
        if (x >= from)
          res.Add((int)Math.Floor(x));
      }
      return res;
    }

    /// <summary>
    /// Setting it does not lay the items out again; they keep their positions until
    /// RearrangeAllItems runs.
    /// </summary>
    public Orientation Orientation
    {
      get { return _orientation; }
      set
      {
        _orientation = value;
        VerticalAlignment = value == Orientation.Vertical ? VerticalAlignment.Top : VerticalAlignment.Stretch;
      }
    }

    /// <summary>
    /// Does nothing when the list is empty or while no ScrollViewer is attached. Otherwise drops
    /// all items, views and layout state, scrolls back to the start without animation, and shrinks
    /// the canvas to zero along the scroll axis.
    /// </summary>
    public void ClearItems()
    {
      if (ItemsCollection.Count == 0)
        return;

      if (ScrollViewer != null)
      {
        _itemsCollection.Clear();
        Children.Clear();

        _loadedSegment = new ItemsViewSegment();
        _thresholdPointIndexes.Clear();
        _virtColumns.Clear();

        ScrollViewer.UpdateLayout();
        ScrollViewer.ChangeView(0, 0, null, true);

        if (Orientation == Orientation.Horizontal)
          Width = 0;

        if (Orientation == Orientation.Vertical)
          Height = 0;

      }
    }

    /// <summary>
    /// Each size change takes a new session number, waits 100 ms and continues only if no later
    /// change arrived. Example: three changes 30 ms apart cause a single relayout, 100 ms after the
    /// third. The await resumes on the UI thread's captured context.
    /// </summary>
    private async void OnSizeChanged(object o, SizeChangedEventArgs e)
    {
      session++;
      var s = session;
      await Task.Delay(100);
      if (s != session)
        return;
      CheckVirtWidth();
      RearrangeAllItems();
    }

    /// <summary>
    /// Queues a load at Normal priority for every view change, including intermediate ones during a
    /// scroll.
    /// </summary>
    private async void OnViewChanged(object o, ScrollViewerViewChangedEventArgs e)
    {
      await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, LoadVisibleItems);
    }

    private void LoadVisibleItems()
    {
      PerformLoadUnload2(true);
    }

  }

  /// <summary>
  /// Inclusive range of indexes; empty when UpperBound &lt; LowerBound.
  /// </summary>
  public sealed class ItemsViewSegment
  {
    public int LowerBound { get; private set; }
    public int UpperBound { get; private set; }

    public bool IsEmpty
    {
      get { return UpperBound < LowerBound; }
    }

    public ItemsViewSegment(int lowerBound, int upperBound)
    {
      LowerBound = lowerBound;
      UpperBound = upperBound;
    }

    /// <summary>
    /// (0, -1) is the empty segment used as the initial and reset state.
    /// </summary>
    public ItemsViewSegment()
      : this(0, -1)
    {
    }

    /// <summary>
    /// Splits this segment and another into the parts only in this one, their overlap, and the
    /// parts only in the other. Example: this [3, 8] and other [5, 12] give thisMinusOther1 [3, 4],
    /// intersection [5, 8] and otherMinusThis1 [9, 12]. Outputs that receive no part stay empty.
    /// </summary>
    public void CompareToSegment(ItemsViewSegment otherSegment,
        out ItemsViewSegment thisMinusOther1, out ItemsViewSegment thisMinusOther2,
        out ItemsViewSegment intersection,
        out ItemsViewSegment otherMinusThis1, out ItemsViewSegment otherMinusThis2)
    {

      thisMinusOther1 = new ItemsViewSegment();
      thisMinusOther2 = new ItemsViewSegment();
      intersection = new ItemsViewSegment();
      otherMinusThis1 = new ItemsViewSegment();
      otherMinusThis2 = new ItemsViewSegment();

      // When one side is empty, the other side is entirely its own difference.
      if (IsEmpty)
      {
        otherMinusThis1 = otherSegment;
        return;
      }

      if (otherSegment.IsEmpty)
      {
        thisMinusOther1 = this;
        return;
      }

      // This segment lies wholly before the other; the opposite order is handled by the swap at
      // the end.
      if (UpperBound < otherSegment.LowerBound)
      {
        thisMinusOther1 = this;
        otherMinusThis1 = otherSegment;
        return;
      }

      // This segment overlaps the other's left end.
      if (LowerBound < otherSegment.LowerBound && UpperBound >= otherSegment.LowerBound && UpperBound <= otherSegment.UpperBound)
      {
        thisMinusOther1 = new ItemsViewSegment(LowerBound, otherSegment.LowerBound - 1);
        intersection = new ItemsViewSegment(otherSegment.LowerBound, UpperBound);
        otherMinusThis1 = new ItemsViewSegment(UpperBound + 1, otherSegment.UpperBound);
        return;
      }

      // This segment lies inside the other (or equals it), so the other may extend past it on both
      // sides.
      if (LowerBound >= otherSegment.LowerBound && UpperBound <= otherSegment.UpperBound)
      {
        intersection = this;
        otherMinusThis1 = new ItemsViewSegment(otherSegment.LowerBound, LowerBound - 1);
        otherMinusThis2 = new ItemsViewSegment(UpperBound + 1, otherSegment.UpperBound);
        return;
      }

      // Each remaining case mirrors one above: the other lies before this, overlaps this one's
      // left end, or lies inside it. The call is therefore repeated with roles and outputs
      // swapped; the swapped call always matches an earlier case, so it recurses at most once.
      otherSegment.CompareToSegment(this, out otherMinusThis1, out otherMinusThis2,
          out intersection, out thisMinusOther1, out thisMinusOther2);

    }

  }

  /// <summary>
  /// Reads the list it was given, not a copy, so it follows later changes to the items.
  /// </summary>
  public sealed class ItemsViewContainers
  {
    private readonly List<ItemsViewItem> items;

    public ItemsViewContainers(List<ItemsViewItem> items)
    {
      this.items = items;
    }

    /// <summary>
    /// Null outside the list.
    /// </summary>
    public ItemsViewItem ContainerFromIndex(int index)
    {
      return index >= 0 && index < items.Count ? items[index] : null;
    }

    /// <summary>
    /// -1 for an item not in the list.
    /// </summary>
    public int IndexFromContainer(ItemsViewItem item)
    {
      return items.IndexOf(item);
    }
  }

  /// <summary>
  /// An item placed by ItemsView: View is the grid put on the canvas, and Content is the grid shown
  /// in it while loaded. Layout uses FixedWidth, FixedHeight and Margin, not measured sizes.
  /// </summary>
  public class ItemsViewItem
  {
    /// <summary>
    /// What the item stands for, e.g. a conversation's ConvId.
    /// </summary>
    public object Tag { get; set; }
    /// <summary>
    /// Set while the item's content is still loading; such items are kept when a list is
    /// cleared.
    /// </summary>
    public object AsyncTag { get; set; }
    public double ActualHeight => View.ActualHeight;
    public Grid View { get; set; }
    /// <summary>
    /// ItemsView reads Bottom and Right in horizontal layout and Top in vertical layout.
    /// </summary>
    public Thickness Margin;
    public virtual object ItemSource { get; set; }
    public virtual double FixedWidth { get; set; }
    public virtual double FixedHeight { get; set; }
    public virtual bool IsDecorative { get; set; }
    /// <summary>
    /// Attached to View only while the item is loaded; Tapped and Holding hook this grid directly.
    /// </summary>
    private Grid _content = new Grid();
    private Helpers.LongRightTapped _hold;

    /// <summary>
    /// A tap on the item's content (the content it has when the handler is added).
    /// </summary>
    public event Windows.UI.Xaml.Input.TappedEventHandler Tapped
    {
      add { _content.Tapped += value; }
      remove { _content.Tapped -= value; }
    }

    /// <summary>
    /// A long press or a right click on the item's content (the content it has when the first
    /// handler is added).
    /// </summary>
    public event RoutedEventHandler Holding
    {
      add { (_hold ?? (_hold = new Helpers.LongRightTapped(_content))).Holding += value; }
      remove { if (_hold != null) _hold.Holding -= value; }
    }

    /// <summary>
    /// Replacing Content does not change what an already loaded View shows; the new grid appears
    /// after the item is unloaded and loaded again. Handlers already added stay on the old grid.
    /// </summary>
    public Grid Content
    {
      get
      {
        return _content;
      }
      set
      {
        _content = value;
      }
    }

    public ItemsViewItem()
    {
      View = new Grid();
    }

    private bool _isVLoaded;
    /// <summary>
    /// Loading adds Content to View only if View has no children; unloading clears all of View's
    /// children. The flag is stored even when unchanged.
    /// </summary>
    public bool IsVLoaded
    {
      get { return _isVLoaded; }
      set
      {
        if (value != _isVLoaded)
        {
          if (value)
          {
            if (View.Children.Count == 0)
              View.Children.Add(_content);
          }
          else
            View.Children.Clear();
        }
        _isVLoaded = value;
      }
    }
  }

  /// <summary>
  /// A column of the horizontal layout: its left edge, the width of its widest item plus right
  /// margin, and the stacked height of its items.
  /// </summary>
  public sealed class ItemsViewColumn
  {
    /// <summary>
    /// Set once the column is in the column list, so reopening the last column in AddItems does not
    /// add it again.
    /// </summary>
    public bool IsAdded { get; set; }
    public double Width { get; set; }
    public double CalculatedHeight { get; set; }
    public double HorizontalOffset { get; set; }
    public List<ItemsViewItem> VirtItems = new List<ItemsViewItem>();

    private bool _isVLoaded;

    /// <summary>
    /// Cascades to every item of the column. ItemsView uses SetIsVLoaded instead, because it adds
    /// and removes the item views itself.
    /// </summary>
    public bool IsVLoaded
    {
      get { return _isVLoaded; }
      set
      {
        if (value != IsVLoaded)
        {
          if (value)
          {
            foreach (var item in VirtItems)
            {
              item.IsVLoaded = true;
            }
          }
          else
          {
            foreach (var item in VirtItems)
            {
              item.IsVLoaded = false;
            }
          }
        }
        _isVLoaded = value;
      }
    }

    /// <summary>
    /// Sets only the flag, without touching the items.
    /// </summary>
    public void SetIsVLoaded(bool value)
    {
      _isVLoaded = value;
    }

  }

}
