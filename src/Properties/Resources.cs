/*
 * Loads the node icons as bitmaps from PNG files embedded in the assembly, one resource per
 * property, each named after its property.
 */
using System.Drawing;

namespace GH_SapfirComponent.Properties
{
    /// <summary>
    /// Картинки нодов, встроенные в сборку из Properties/*.png (пустые заглушки).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The resource name is the namespace prefix, the name and ".png", so Beam reads
        /// "GH_SapfirComponent.Properties.Beam.png"; every property read builds a new Bitmap from
        /// the stream.
        /// </summary>
        static Bitmap Get(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("GH_SapfirComponent.Properties." + name + ".png"));
        }

        internal static Bitmap Beam => Get(nameof(Beam));
        internal static Bitmap Column => Get(nameof(Column));
        internal static Bitmap Points => Get(nameof(Points));
        internal static Bitmap Pile => Get(nameof(Pile));
        internal static Bitmap Line => Get(nameof(Line));
        internal static Bitmap Surface => Get(nameof(Surface));
        internal static Bitmap Slab => Get(nameof(Slab));
        internal static Bitmap Storey => Get(nameof(Storey));
        internal static Bitmap Wall => Get(nameof(Wall));
        internal static Bitmap freez_node => Get(nameof(freez_node));
        internal static Bitmap disable_node => Get(nameof(disable_node));
    }
}
