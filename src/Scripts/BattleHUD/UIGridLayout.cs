/*
 * Places child transforms on a Width-by-Height grid whose column and row counts grow to fit the
 * highest indices added. Each AddItem call reparents the item if needed, records its cell in a
 * linked list and lays out every cell again. UpdateLayout drops cells whose object is gone or now
 * has a different parent, and puts each remaining object at its cell's centre relative to the
 * grid's centre. Clear forgets the cells but leaves their objects in place, while DestroyAll
 * destroys the objects first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGridLayout : NUIElement
{
    private class Cell
    {
        public int row;
        public int col;
        public Transform obj;
    }

    public float Width;
    public float Height;

    private int _colCount;
    private int _rowCount;

    private LinkedList<Cell> _cells = new LinkedList<Cell>();

    public int colCount
    {
        get { return _colCount; }
    }

    public int rowCount
    {
        get { return _rowCount; }
    }

    public int itemsCount
    {
        get { return _cells.Count; }
    }

    public void AddItemInRow(GameObject item, int row)
    {
        // Appends in a new column after the current last one, so repeated calls fill the row left
        // to right.
        AddItem(item, colCount, row);
    }
    
    public void AddItemInCol(GameObject item, int col)
    {
        AddItem(item, col, rowCount);
    }

    public void AddItem(GameObject item, int col, int row)
    {
        AddItem(item.transform, col, row);
    }

    public void AddItem(Transform item, int col, int row)
    {
        if (item.parent != cachedTransform)
        {
            Util.SetParentAndReset(item, cachedTransform);
        }

        Cell cell = new Cell();
        cell.obj = item;
        cell.row = row;
        cell.col = col;

        // Counts only grow; cells dropped by UpdateLayout never shrink them, and only Clear resets
        // them. Adding the first item at row 2 gives _rowCount 3, leaving rows 0 and 1 as empty
        // space.
        _rowCount = Mathf.Max(_rowCount, row + 1);
        _colCount = Mathf.Max(_colCount, col + 1);

        _cells.AddLast(cell);

        UpdateLayout();
    }

    public void UpdateLayout()
    {
		for(LinkedListNode<Cell> node = _cells.First; node != null;)
        {
            // The next node is taken before the current one can be unlinked, so removing it does
            // not break the walk.
            var nextNode = node.Next;
            Cell cell = node.Value;

            if (cell.obj == null || cell.obj.parent != cachedTransform)
            {
                _cells.Remove(node);
                node = nextNode;
                continue;
            }

            float colWidth = Width / _colCount;
            float rowHeight = Height / _rowCount;

            // With Width 300 and 3 columns, colWidth is 100: column 0 gives X = 50 - 150 = -100
            // and column 2 gives +100, so the grid is centred on the parent.
            float X = colWidth * (cell.col + 0.5f) - Width * 0.5f;
            float Y = rowHeight * (cell.row + 0.5f) - Height * 0.5f;

            // Y is negated so row 0 sits at the top and higher rows go downwards.
            cell.obj.localPosition = new Vector3(X, -Y, 0);

            node = nextNode;
        }
    }

    public void DestroyAll()
    {
        foreach (Cell cell in _cells)
        {
            if (cell.obj != null)
            {
                Destroy(cell.obj.gameObject);
            }
        }
        Clear();
    }

    public void Clear()
    {
        _cells.Clear();
        _colCount = 0;
        _rowCount = 0;
    }

    /// <summary>
    /// Gives every UISimpleButton the size of one whole cell, computed the same way as in
    /// UpdateLayout; items without that component keep their size.
    /// </summary>
    public void SetMaxSizeForUISimpleButtons()
    {
        float colWidth = Width / _colCount;
        float rowHeight = Height / _rowCount;

        foreach (Cell cell in _cells)
        {
            UISimpleButton button = cell.obj.GetComponent<UISimpleButton>();
            if (button != null)
            {
                button.SetSize(colWidth, rowHeight);
            }
        }
    }
}
