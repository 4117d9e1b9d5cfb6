// Stand-in for the MMC host program (mmc.exe): loads the snap-in of an assembly, shows its scope tree, the action
// pane of the selected node (action groups flattened) and its default view; actions, renames and views run as
// MMC runs them, and their exceptions are shown in a message box.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    internal class ConsoleWindow : Form
    {
        private readonly SnapIn snapIn;
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Left, Width = 260, HideSelection = false, LabelEdit = true };
        private readonly Panel viewPanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly FlowLayoutPanel actionsPanel = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 200, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };

        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mmc <snap-in assembly>");
                return 2;
            }

            SnapIn snapIn;
            try
            {
                // The snap-in is taken straight from the assembly path on the command line: the
                // first non-abstract SnapIn subclass that carries SnapInSettingsAttribute. Real
                // MMC does not load a bare assembly. It opens console files and finds snap-ins
                // through their registration, so a snap-in that runs here may still need to be
                // installed before mmc.exe lists it.
                var type = Assembly.LoadFrom(args[0]).GetTypes()
                    .First(t => typeof(SnapIn).IsAssignableFrom(t) && !t.IsAbstract && t.IsDefined(typeof(SnapInSettingsAttribute)));
                snapIn = (SnapIn)Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                var inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                MessageBox.Show(inner.Message, "Не удалось создать оснастку", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }

            Application.Run(new ConsoleWindow(snapIn));
            return 0;
        }

        private ConsoleWindow(SnapIn snapIn)
        {
            this.snapIn = snapIn;
            snapIn.Console.Owner = this;
            var settings = snapIn.GetType().GetCustomAttribute<SnapInSettingsAttribute>();
            Text = "Консоль - " + settings.DisplayName;
            ClientSize = new Size(1200, 720);
            tree.ImageList = new ImageList();
            tree.ImageList.Images.AddRange(snapIn.SmallImages.Icons.Select(i => (Image)i.ToBitmap()).ToArray());
            tree.AfterSelect += (s, e) => ShowNode();
            tree.BeforeLabelEdit += (s, e) => e.CancelEdit = !((ScopeNode)e.Node.Tag).EnabledStandardVerbs.HasFlag(StandardVerbs.Rename);
            tree.AfterLabelEdit += (s, e) =>
            {
                // The node decides the name itself (OnRename); the tree then shows what it kept.
                e.CancelEdit = true;
                if (e.Label != null)
                {
                    Run(() => ((ScopeNode)e.Node.Tag).DoRename(e.Label));
                }
            };
            Controls.Add(viewPanel);
            Controls.Add(new Splitter { Dock = DockStyle.Right });
            Controls.Add(actionsPanel);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(tree);
            SyncTree();
            tree.SelectedNode = tree.Nodes[0];
            tree.Nodes[0].Expand();
            // Views change names and icons of nodes outside the host's calls.
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) => SyncTree();
            timer.Start();
        }

        private void Run(System.Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            SyncTree();
        }

        private void SyncTree()
        {
            SyncNodes(tree.Nodes, new List<ScopeNode> { snapIn.RootNode });
        }

        private static void SyncNodes(TreeNodeCollection items, IList<ScopeNode> nodes)
        {
            foreach (var stale in items.Cast<TreeNode>().Where(t => !nodes.Contains((ScopeNode)t.Tag)).ToList())
            {
                items.Remove(stale);
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];
                var item = items.Cast<TreeNode>().FirstOrDefault(t => t.Tag == node);
                if (item == null)
                {
                    item = new TreeNode { Tag = node };
                    items.Insert(i, item);
                }

                if (item.Text != node.DisplayName) item.Text = node.DisplayName;
                if (item.ImageIndex != node.ImageIndex) item.ImageIndex = node.ImageIndex;
                if (item.SelectedImageIndex != node.SelectedImageIndex) item.SelectedImageIndex = node.SelectedImageIndex;
                SyncNodes(item.Nodes, node.Children);
            }
        }

        /// <summary>Shows the action pane and the default view of the selected node; the view is built anew each time.</summary>
        private void ShowNode()
        {
            var node = (ScopeNode)tree.SelectedNode.Tag;
            actionsPanel.Controls.Clear();
            actionsPanel.Controls.Add(new Label { Text = "Действия: " + node.DisplayName, AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
            AddActions(node, node.ActionsPaneItems);
            if (node.EnabledStandardVerbs.HasFlag(StandardVerbs.Rename))
            {
                AddButton("Переименовать", () => tree.SelectedNode.BeginEdit());
            }

            foreach (Control old in viewPanel.Controls.Cast<Control>().ToList())
            {
                old.Dispose();
            }

            viewPanel.Controls.Clear();
            if (node.ViewDescriptions.Count == 0)
            {
                return;
            }

            Run(() =>
            {
                var description = node.ViewDescriptions[node.ViewDescriptions.DefaultIndex];
                if (description is MessageViewDescription message)
                {
                    viewPanel.Controls.Add(new Label { Dock = DockStyle.Fill, Text = message.Title + Environment.NewLine + Environment.NewLine + message.BodyText });
                }
                else if (description is FormViewDescription form)
                {
                    var view = (FormView)Activator.CreateInstance(form.ViewType, true);
                    view.ScopeNode = node;
                    view.Description = form;
                    view.DoInitialize();
                    view.Control.Dock = DockStyle.Fill;
                    viewPanel.Controls.Add(view.Control);
                }
            });
        }

        private void AddActions(ScopeNode node, ActionsPaneItemCollection items)
        {
            foreach (var item in items)
            {
                if (item is ActionGroup group)
                {
                    actionsPanel.Controls.Add(new Label { Text = group.DisplayName, AutoSize = true });
                    AddActions(node, group.Items);
                }
                else if (item is Action action)
                {
                    AddButton(action.DisplayName, () => node.DoAction(action));
                }
            }
        }

        private void AddButton(string text, System.Action onClick)
        {
            var button = new Button { Text = text, Width = 180, Height = 26 };
            button.Click += (s, e) => Run(onClick);
            actionsPanel.Controls.Add(button);
        }
    }
}
