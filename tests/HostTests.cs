/*
 * Runs components inside a Grasshopper document without relying on a live Sapfir session, checking
 * solving with the application stopped, the freeze menu item, the node's canvas colours and saving
 * and loading of its fields. The Sapfir class keeps static state such as m_sp_error, so the
 * assembly attribute below keeps the tests from running in parallel.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Rhino.Geometry;
using SapfirComponent;
using Xunit;

// The Sapfir class and the Sapfir stand-in hold static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HostTests
{
    /// <summary>
    /// Four points that return to the start, so the curve is closed with three segments.
    /// </summary>
    static readonly Curve Square = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 0, 0) });

    [Fact]
    public void EveryComponentSolvesWithoutSapfir()
    {
        // With the application stopped, each component has to solve without getting an engine.
        SapfirApp.SapfirApplication.Stop();
        var doc = new GH_Document();
        var storey = new StoreyComponent();
        storey.Input[0].Data.Add(3.0);
        var components = new SP_Component[] { storey, new WallComponent(), new SlabComponent(), new ColumnComponent(), new BeamComponent(),
            new LineComponent(), new PointsComponent(), new PileComponent(), new MeshComponent() };
        foreach (var c in components.Skip(1))
            c.Input[0].Data.Add(c is PointsComponent || c is PileComponent || c is ColumnComponent ? (object)new Point3d(1, 2, 3) : c is MeshComponent ? (object)new Mesh() : Square);
        foreach (var c in components)
            doc.AddObject(c);

        doc.NewSolution();

        Assert.Equal(4, Sapfir.m_sp_error);
        // No component gets an engine id during the solution, so each one keeps 0.
        Assert.All(components, c => Assert.Equal(0, c.m_IdEngine));
        Assert.StartsWith("Нод создания этажей уже имеется", storey.InstanceDescription);
    }

    [Fact]
    public void FreezeMenuItemTogglesFreezing()
    {
        var line = new LineComponent();
        var menu = new ToolStripDropDown();
        line.AppendMenuItems(menu);
        // Single throws unless exactly one item carries this text.
        var item = (ToolStripMenuItem)menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Заморозить нод");
        Assert.False(item.Checked);

        item.PerformClick();
        Assert.True(line.m_freez);
        // The menu is rebuilt so that the item's check mark is read back from m_freez, which the
        // click has just set.
        menu = new ToolStripDropDown();
        line.AppendMenuItems(menu);
        Assert.True(((ToolStripMenuItem)menu.Items[0]).Checked);

        menu.Items[0].PerformClick();
        Assert.False(line.m_freez);
    }

    [Fact]
    public void NodeRendersLightBlueWithItsFreezeMarker()
    {
        var wall = new WallComponent();
        var skin = GH_Skin.palette_normal_standard;
        Color Draw()
        {
            // Pixel (80, 40) lies on the node body and must always be the light blue. Pixel (10,
            // 56) is the freeze marker area, which the local function returns.
            using (var bitmap = new Bitmap(96, 64))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    wall.Attributes.RenderToCanvas(new GH_Canvas(graphics), GH_CanvasChannel.Objects);
                Assert.Equal(Color.FromArgb(150, 187, 255).ToArgb(), bitmap.GetPixel(80, 40).ToArgb());
                return bitmap.GetPixel(10, 56);
            }
        }

        Assert.Equal(Color.FromArgb(150, 187, 255).ToArgb(), Draw().ToArgb());
        wall.m_freez = true;
        Assert.Equal(Color.White.ToArgb(), Draw().ToArgb());
        // Rendering must leave the skin's palette object in place.
        Assert.Same(skin, GH_Skin.palette_normal_standard);
    }

    [Fact]
    public void WriteThenReadKeepsIdsLockAndFreeze()
    {
        var saved = new SlabComponent { m_IdPrj = 3, m_IdEngine = 17, m_locked = true, m_freez = true };
        var chunk = new GH_Chunk();
        Assert.True(saved.Write(chunk));

        var read = new SlabComponent();
        Assert.True(read.Read(chunk));

        // m_TypeEngine was not set on the saved slab, yet it reads back as the slab's fixed type.
        Assert.Equal((3, 17, 0x00050026, true, true), (read.m_IdPrj, read.m_IdEngine, read.m_TypeEngine, read.m_locked, read.m_freez));
    }
}
