/*
 * Checks the main window's first state and the objects behind its property grid. The tree's node
 * tags are the objects that the grid shows. The model and licence limits come out through each
 * property's TypeConverter. StandardValues asks that converter with a context that names the
 * object, so converters whose lists depend on that object can see it.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EmuLaunch.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartShowsTheDefaultTreeWithSystemInTheGrid()
        {
            using (MainForm form = UI.NewMainForm())
            {
                Assert.Equal("AlphaVM Launcher", form.Text);
                TreeView tree = UI.Get<TreeView>(form, "theConfigTree");
                // These displayed texts differ from the node keys used with UI.Node, such as
                // "logger" for Logging.
                Assert.Equal(new[] { "System", "Logging", "Launch" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "disk0", "disk1", "disk2", "disk3", "cdrom", "com1/tty0", "com2/tty1", "eth0" },
                             tree.Nodes["system"].Nodes.Cast<TreeNode>().Select(n => n.Text));
                // com1's icon is the last of the 21 images.
                Assert.Equal(21, tree.ImageList.Images.Count);
                Assert.Equal(20, UI.Node(form, "system/com1").ImageIndex);
                // At start the System node's tag is already in the grid, before any selection is
                // made.
                Assert.Same(tree.Nodes["system"].Tag, UI.Get<PropertyGrid>(form, "thePropertyGrid").SelectedObject);
                Assert.True(UI.Get<ToolStripItem>(form, "theToolStart").Enabled);
                Assert.True(UI.Get<ToolStripItem>(form, "theStartMenuItem").Enabled);
                Assert.False(UI.Get<ToolStripItem>(form, "theToolStop").Enabled);
                Assert.False(UI.Get<ToolStripItem>(form, "theStopMenuItem").Enabled);
            }
        }

        [Fact]
        public void SelectingANodeShowsItsPropertiesInTheGrid()
        {
            using (MainForm form = UI.NewMainForm())
            {
                TreeView tree = UI.Get<TreeView>(form, "theConfigTree");
                PropertyGrid grid = UI.Get<PropertyGrid>(form, "thePropertyGrid");
                foreach (string path in new[] { "system/disk2", "system/cdrom", "system/com2", "system/eth0", "logger", "launch" })
                {
                    // Setting SelectedNode raises the selection event that puts the node's tag
                    // into the grid.
                    tree.SelectedNode = UI.Node(form, path);
                    Assert.Same(UI.Node(form, path).Tag, grid.SelectedObject);
                }
            }
        }

        [Fact]
        public void LaunchShowsWhatTheExecutableReportsAndTheSystemListsAreCappedByItsLicence()
        {
            using (MainForm form = UI.NewMainForm())
            {
                LaunchProperties launch = UI.Tag<LaunchProperties>(form, "launch");
                // Setting Executable makes the launch object read the product, version and build
                // target from that program.
                launch.Executable = UI.Emulator;
                Assert.Equal("Emulator stand-in", launch.Product);
                Assert.Equal("1.2.3", launch.Version);
                Assert.Equal("x86_64", launch.BuildTarget);

                // The es40 model allows 4 CPUs and 32768 MB; the stand-in's licence 2 and 1024.
                SystemProperties system = UI.Tag<SystemProperties>(form, "system");
                // The lists are capped at the lower of the model and licence limits: min(4, 2)
                // gives CPUs 1 and 2, and min(32768, 1024) ends the memory list at 1024.
                Assert.Equal(new object[] { 1u, 2u }, StandardValues(system, "NumCPUs"));
                Assert.Equal(1024u, StandardValues(system, "MemorySize").Last());
                // Assigning a value above the cap stores the cap instead: 4 becomes 2, and 4096
                // becomes 1024.
                system.NumCPUs = 4;
                system.MemorySize = 4096;
                Assert.Equal(2u, system.NumCPUs);
                Assert.Equal(1024u, system.MemorySize);

                // The ds10 model allows 1 CPU, below the licence.
                system.SystemType = "AlphaServer DS10";
                // Changing the model recomputes the cap as min(1, 2) = 1 and lowers the stored CPU
                // count from 2 to 1.
                Assert.Equal(new object[] { 1u }, StandardValues(system, "NumCPUs"));
                Assert.Equal(1u, system.NumCPUs);
            }
        }

        [Fact]
        public void GridConvertersShowEveryStandardValueAndAnUnsetValueAsText()
        {
            ControllerProperties controller = new ControllerProperties(new SystemInfo { NumSlots = 2 });
            TypeConverter slot = TypeDescriptor.GetProperties(controller)["Slot"].Converter;
            // The slot list starts with an automatic entry followed by 1 to NumSlots, so two slots
            // give three entries.
            Assert.Equal(new[] { "auto", "1", "2" }, StandardValues(controller, "Slot").Select(v => slot.ConvertToString(v)));
            SerialConfig serial = new SerialConfig();
            // An unset custom value converts to an empty string.
            Assert.Equal("", TypeDescriptor.GetProperties(serial)["CustomValue"].Converter.ConvertToString(serial.CustomValue));
        }

        static object[] StandardValues(object obj, string name)
        {
            PropertyDescriptor prop = TypeDescriptor.GetProperties(obj)[name];
            // The converter gets the object and its property through Context, since lists such as
            // NumCPUs depend on that object's settings.
            return prop.Converter.GetStandardValues(new Context(obj, prop)).Cast<object>().ToArray();
        }

        /// <summary>
        /// A minimal context: it has no container and no services, and it always allows changes.
        /// </summary>
        class Context : ITypeDescriptorContext
        {
            object theInstance;
            PropertyDescriptor theProperty;
            public Context(object instance, PropertyDescriptor prop) { theInstance = instance; theProperty = prop; }
            public IContainer Container { get { return null; } }
            public object Instance { get { return theInstance; } }
            public PropertyDescriptor PropertyDescriptor { get { return theProperty; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(System.Type t) { return null; }
        }
    }
}
