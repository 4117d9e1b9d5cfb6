// Stand-in for the scope node members of Microsoft.ManagementConsole (MMC 3.0): the console tree, its action
// pane items and view descriptions. The host (stubs/mmc) shows them and calls OnAction/OnRename.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.ManagementConsole
{
    [Flags]
    public enum StandardVerbs { None = 0, Rename = 32, Refresh = 64 }

    public sealed class AsyncStatus { internal AsyncStatus() { } }

    public sealed class SyncStatus { internal SyncStatus() { } }

    public partial class ScopeNode
    {
        public ScopeNode() : this(false) { }

        /// <summary>
        /// hideExpandIcon is ignored here; in MMC it hides the node's expansion icon.
        /// </summary>
        public ScopeNode(bool hideExpandIcon)
        {
            Children = new ScopeNodeCollection(this);
        }

        public string DisplayName { get; set; }

        public StandardVerbs EnabledStandardVerbs { get; set; }

        public ActionsPaneItemCollection ActionsPaneItems { get; } = new ActionsPaneItemCollection();

        public ViewDescriptionCollection ViewDescriptions { get; } = new ViewDescriptionCollection();

        public ScopeNodeCollection Children { get; }

        public ScopeNode Parent { get; internal set; }

        /// <summary>One snap-in per console process: a node reaches it even before it joins the tree.</summary>
        public SnapIn SnapIn => SnapIn.Current;

        protected internal virtual void OnAction(Action action, AsyncStatus status) { }

        protected internal virtual void OnRename(string newText, SyncStatus status) { }

        internal void DoAction(Action action) => OnAction(action, new AsyncStatus());

        internal void DoRename(string newText) => OnRename(newText, new SyncStatus());
    }

    public sealed class ScopeNodeCollection : Collection<ScopeNode>
    {
        private readonly ScopeNode owner;

        internal ScopeNodeCollection(ScopeNode owner) { this.owner = owner; }

        protected override void InsertItem(int index, ScopeNode item) { item.Parent = owner; base.InsertItem(index, item); }

        protected override void RemoveItem(int index) { this[index].Parent = null; base.RemoveItem(index); }

        protected override void ClearItems() { foreach (var node in this) node.Parent = null; base.ClearItems(); }
    }

    public abstract class ActionsPaneItem
    {
        public string DisplayName { get; set; }

        public string Description { get; set; }
    }

    public class Action : ActionsPaneItem
    {
        public Action() { }

        public Action(string displayName, string description, int imageIndex, object tag)
        {
            DisplayName = displayName; Description = description; ImageIndex = imageIndex; Tag = tag;
        }

        public int ImageIndex { get; set; }

        public object Tag { get; set; }
    }

    public class ActionGroup : ActionsPaneItem
    {
        public ActionGroup(string displayName, string description) { DisplayName = displayName; Description = description; }

        public ActionsPaneItemCollection Items { get; } = new ActionsPaneItemCollection();
    }

    public sealed class ActionsPaneItemCollection : Collection<ActionsPaneItem> { }

    public abstract class ViewDescription
    {
        public string DisplayName { get; set; }
    }

    public sealed class ViewDescriptionCollection : Collection<ViewDescription>
    {
        public int DefaultIndex { get; set; }
    }

    public sealed class FormViewDescription : ViewDescription
    {
        public Type ViewType { get; set; }

        public Type ControlType { get; set; }
    }

    public enum MessageViewIcon { None, Error, Question, Warning, Information }

    public sealed class MessageViewDescription : ViewDescription
    {
        public string Title { get; set; }

        public string BodyText { get; set; }

        public MessageViewIcon IconId { get; set; }
    }
}
