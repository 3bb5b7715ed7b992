/*
 * Base of a tree of content nodes. Each node owns a child collection, and each Add method builds a
 * fragment of one kind, sets its fields and appends it, so children keep insertion order. Process
 * resets a node, runs its own step, then recurses depth-first through the children in that order.
 * ApplyStyle pushes one style node down the whole subtree. AttachState numbers titled grids and
 * labelled items across the subtree in the same pre-order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal abstract partial class SceneNode
{
    #region Fields

    private Collection<SceneNode> children;
    private Node style;

    #endregion

    #region Constructor

    protected SceneNode()
    {
        // The child collection is created here, before any Add method can append to it.
        Children(new Collection<SceneNode>());
    }
    #endregion

    #region Properties

    public Collection<SceneNode> Children()
    {
        return children;
    }

    private void Children(Collection<SceneNode> value)
    {
        children = value;
    }

    public Node Style()
    {
        return style;
    }

    internal void Style(Node value)
    {
        style = value;
    }
    #endregion

    #region Methods

    public void AddChild(SceneNode value)
    {
        Children().Add(value);
    }

    public void AddText(string text, string label)
    {
        Section fragment = new Section();
        fragment.SetContent(text);
        fragment.SetLabel(label);
        AddChild(fragment);
    }

    public void AddMarker(Document2 document, string label, double offset, double weight)
    {
        ScoredItem fragment = new ScoredItem();
        fragment.SetTarget(document);
        fragment.SetOffset(offset);
        fragment.SetWeight(weight);
        fragment.SetLabel(label);
        AddChild(fragment);
    }

    public void AddLabel(string suffix, string prefix)
    {
        LabelPair fragment = new LabelPair();
        fragment.Suffix(suffix);
        fragment.Prefix(prefix);
        AddChild(fragment);
    }

    public void AddCounter(int index, string value)
    {
        LabelItem fragment = new LabelItem();
        fragment.Index(index);
        fragment.Value(value);
        AddChild(fragment);
    }

    public void AddField(string title, string label)
    {
        TitledItem fragment = new TitledItem();
        fragment.Title(title);
        fragment.SetLabel(label);
        AddChild(fragment);
    }

    public void AddGrid(string title, IEnumerable dataList, IList<Column2> columns)
    {
        TableModel fragment = new TableModel(true);
        fragment.Title(title);
        fragment.SetDataSource(dataList);
        fragment.SetColumns(columns);
        AddChild(fragment);
    }

    public void AddTitle(string text)
    {
        TextInfo fragment = new TextInfo();
        fragment.SetText(text);
        AddChild(fragment);
    }

    public PropertyColumnBuilder AddValue(string title, object value)
    {
        // A value that isn't IEnumerable, null included, is wrapped in a one-element array, so the
        // builder always gets a sequence. A list passes through unchanged, and so does a string,
        // which is enumerable as its characters.
        IEnumerable objectSource = value as IEnumerable;
        if (objectSource == null)
        {
            objectSource = new[] { value };
        }

        PropertyColumnBuilder fragment = new PropertyColumnBuilder(objectSource, false);
        fragment.Title(title);
        AddChild(fragment);
        // Returns the builder that was added, which the caller can still configure after it is in
        // the tree.
        return fragment;
    }

    public void AddGroup(SceneNode value)
    {
        AddChild(new NodeGroup(value));
    }

    public virtual void Reset()
    {
    }

    public virtual void Process(Context3 context)
    {
        // Reset runs before ProcessSelf on each node, and a parent finishes ProcessSelf before any
        // of its children starts.
        Reset();

        ProcessSelf(context);

        foreach (SceneNode shape in Children())
        {
            shape.Process(context);
        }
    }

    public virtual void ProcessSelf(Context3 context)
    {
    }

    protected void AttachState()
    {
        // A fresh state on each call means numbering restarts at 1 every time AttachState runs.
        NumberingState state = new NumberingState();
        AssignNumbers(state);
    }

    protected void ApplyStyle(Node value)
    {
        Style(value);
        foreach (SceneNode shape in Children())
        {
            // Every node in the subtree gets the same style instance, replacing the one it had.
            shape.ApplyStyle(value);
        }
    }

    // Numbers the titled grids and the labelled items of the tree in order.
    private void AssignNumbers(NumberingState state)
    {
        // A grid is numbered only when its title is non-null, and an item only when its label is
        // non-null; the two counters are separate. Example in pre-order: a titled grid, an
        // unlabelled item, then two labelled items get table 1 and labels 1 and 2.
        GridLayout grid = this as GridLayout;
        if (grid != null)
        {
            if (grid.Title() != null)
            {
                // The current counter value is assigned, then the counter is incremented for the
                // next match.
                int tableIndex = state.TableIndex();
                state.TableIndex(tableIndex + 1);
                grid.SetIndex(tableIndex);
            }
        }

        LabeledItem item = this as LabeledItem;
        if (item != null)
        {
            if (item.Label() != null)
            {
                int labelIndex = state.LabelIndex();
                state.LabelIndex(labelIndex + 1);
                item.SetIndex(labelIndex);
            }
        }

        foreach (SceneNode shape in Children())
        {
            shape.AssignNumbers(state);
        }
    }

    private sealed partial class NumberingState
    {
        private int labelIndex;
        private int tableIndex;

        public NumberingState()
        {
            // Both counters start at 1, so the first numbered grid and the first numbered item
            // each get 1.
            LabelIndex(1);
            TableIndex(1);
        }

        public int LabelIndex()
        {
            return labelIndex;
        }

        public void LabelIndex(int value)
        {
            labelIndex = value;
        }

        public int TableIndex()
        {
            return tableIndex;
        }

        public void TableIndex(int value)
        {
            tableIndex = value;
        }
    }
    #endregion
}
