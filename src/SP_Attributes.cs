/*
 * Gives SP_Component nodes their own look and selection handling. When selection changes, the new
 * state is passed to the owning component's SelectNode. When drawing, the shared standard palette
 * is swapped for a light blue background, the node is drawn, and then 14x14 frozen or locked icons
 * are overlaid at the lower left. If the owner is not an SP_Component, or drawing throws, the base
 * rendering is used.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI.Canvas;
using GH_IO.Serialization;
using Grasshopper.Kernel.Parameters;
using SapfirLib;
using SapfirTypeModel = SapfirComponent.TM;


/*
 * Атрибуты компонентов <класс SP_Attributes>
 * отображает нод в альтернативном цвете.
 * выводит маркеры состояния компонента "Замок" и "Заморожен".
*/
namespace SapfirComponent
{
    public class SP_Attributes : GH_ComponentAttributes
    {
        public SP_Attributes(IGH_Component component) : base(component)
        {
        }
        /*
        * Свойство Selected выполняется при любых операциях по выделению нода
        */
        public override bool Selected
        {
            set
            {
                // The base setter runs first, so base.Selected, read back below, holds the value
                // actually applied.
                base.Selected = value;
                SP_Component cs = base.Owner as SP_Component;
                if (!(cs is null))
                {
                    cs.SelectNode(base.Selected);
                }
            }
        }
        protected override void Render(GH_Canvas canvas, System.Drawing.Graphics graphics, GH_CanvasChannel channel)
        {
            bool done = false;
            SP_Component cs = base.Owner as SP_Component;
            if (!(cs is null))
            {
                // GH_Skin.palette_normal_standard is a static shared by every node, so it is saved
                // and restored after this node is drawn. Without that, other standard nodes would
                // also render blue.
                var PaletteBack = GH_Skin.palette_normal_standard;
                try
                {
                    /* Здесь необходимо перекрасить цвет фона нода */
                    GH_Skin.palette_normal_standard = new GH_PaletteStyle(System.Drawing.Color.FromArgb(150, 187, 255));
                    base.Render(canvas, graphics, channel);
                    /*
                     * m_innerBounds - границы прямоугольника нода в целом
                    */
                    /* необходимые атрибуты иконок состояния */
                    int Element_x = (int)m_innerBounds.Left + 4;
                    // The icon's top is its 14-pixel height above the bottom edge, and it sits 4
                    // pixels in from the left.
                    int Element_y = (int)m_innerBounds.Bottom - 14;
                    int Element_w = 14;
                    int Element_h = 14;
                    if (cs.m_freez)
                    {
                        graphics.DrawImage(GH_SapfirComponent.Properties.Resources.freez_node, Element_x, Element_y, Element_w, Element_h);
                    }
                    // Both icons share one spot, so when a node is frozen and locked, the locked
                    // icon covers the frozen one.
                    if (cs.m_locked)
                    {
                        graphics.DrawImage(GH_SapfirComponent.Properties.Resources.disable_node, Element_x, Element_y, Element_w, Element_h);
                    }
                    done = true;
                }
                catch
                {
                }
                /* Восстанавливаем прежний цвет фона нода */
                GH_Skin.palette_normal_standard = PaletteBack;
            }
            // done stays false when the owner is not an SP_Component or the try block throws. The
            // base look is then drawn with the restored palette.
            if (!done)
                base.Render(canvas, graphics, channel);
        }
    }
}
