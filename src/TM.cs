namespace SapfirComponent
{
    /// <summary>
    /// Константы этой библиотеки
    /// </summary>
    internal static class TM
    {
        /// <summary>
        /// Sapfir panel custom name
        /// </summary>
        public const string NameSapfirPanel = "Sapfir2018";
        /// <summary>
        /// Параметры компонентов
        /// </summary>
        public const int T_PROJECT = 0x0003;
        public const int T_STOREY = 0x0004;
        public const int T_WALL = 0x000A;
        public const int T_SLAB = 0x000B;
        public const int T_COLUMN = 0x000C;
        public const int T_BEAM = 0x000D;
        public const int T_ROOF = 0x000F;
        public const int T_STAIRS = 0x0010;
        public const int T_AXES = 0x0011;
        public const int T_LINE = 0x0012;
        public const int T_PILE = 0x001C;
        public const int T_HOLE = 0x001E;
        public const int T_WINDOW = 0x001F;
        public const int T_DOOR = 0x0020;
        public const int T_OTHER = 0x0080;
        public const int T_ENGINE = 0x0026;
        public const int T_MULTICONT = 0x0053;
        /// <summary>
        /// T3D_ values overlap T_ values (T3D_POLYLINE and T_STOREY are both 4), so a bare number
        /// does not show which set it comes from.
        /// </summary>
        public const int T3D_LINE = 0x0001;
        public const int T3D_ARC = 0x0002;
        public const int T3D_BEZIER = 0x0003;
        public const int T3D_POLYLINE = 0x0004;
        public const int T3D_MESH = 0x0005;
        public const int T3D_MODEL = 0x0006;
        public const int T3D_TEXT = 0x0007;
        public const int T3D_FACE = 0x0008;
        public const int T3D_ELLIPSE = 0x0015;
        public const int T3D_POINTS = 0x0020;
        public const int T3D_VECTORS = 0x0021;
        /// <summary>
        /// T3D_T1T2T3, T3D_C_RAD_OR and T3D_C_RAD_U1U2 are single bits above the low byte, unlike
        /// the plain codes above them.
        /// </summary>
        public const int T3D_T1T2T3 = 0x0100;
        public const int T3D_C_RAD_OR = 0x0200;
        public const int T3D_C_RAD_U1U2 = 0x0400;
        /// <summary>
        /// Типы значений параметров
        /// </summary>
        public const int NPA_PT_STRING = 0x0001;
        /// <summary>
        /// NPA_PT_ values are plain codes, not bit flags. OR-ing them yields another code, for
        /// example 0x0001 | 0x0004 = 0x0005, which is NPA_PT_COLORREF.
        /// </summary>
        public const int NPA_PT_INT = 0x0003;
        public const int NPA_PT_FLOAT = 0x0004;
        public const int NPA_PT_COLORREF = 0x0005;
        public const int NPA_PT_FOLDER = 0x0006;
        public const int NPA_PT_BOOLEAN = 0x0007;
        public const int NPA_PT_HEADER = 0x0008;
        public const int NPA_PT_MNEMO = 0x0009;
        public const int NPA_PT_FILEPATH = 0x000A;
        public const int NPA_PT_RGBA = 0x000B;
        public const int NPA_PT_COLORMAT = 0x000C;
        public const int NPA_PT_SLIDER = 0x000D;
        public const int NPA_PT_MATERIAL = 0x000E;
        public const int NPA_PT_FONT = 0x000F;
        public const int NPA_PT_FILEFILTER = 0x0010;
        public const int NPA_PT_LAYER = 0x0011;
        public const int NPA_PT_LAYER_COMBI = 0x0012;
        public const int NPA_PT_SCALE = 0x0013;
        public const int NPA_PT_SORTAMENT = 0x0014;
        /// <summary>
        /// Параметры отображения данных в панели PropertyGrid
        /// </summary>
        public const int OBP_NAMES = 0x0004;    //  Показывать названия параметров в оригинальном Sapfir-2018. Если он установлен, сначала даётся имя параметра (например «Название размеров (ДхШхВ)»), а за ним через двоеточие его значение (например «3.5 1.2 3.3»).
        /// <summary>
        /// OBP_ values are separate bits and can be combined, for example OBP_NAMES | OBP_VALUES =
        /// 0x0014.
        /// </summary>
        public const int OBP_COMMENTS = 0x0008; //  Показывать комментарий параметра.
        public const int OBP_VALUES = 0x0010;   //  Для каждого параметра должно быть показано его текущее значение
        /// <summary>
        /// Флаг для отрисовки трехмерной сетки: сетка имеет нормали.
        /// </summary>
        public const int MESH_NORMAL = 0x4000;
        /// <summary>
        /// Массовая перерисовка модели во всех окнах документа
        /// </summary>
        public const int UPDATE_MODELS = 0x1000;
        /// <summary>
        /// После обработки задания увеличить масштаб окон так, чтобы был виден весь документ
        /// </summary>
        public const int ZOOM_ALL = 0x2000;
        /// <summary>
        /// Параллельная проекция
        /// </summary>
        public const int VIEW_PR_PARALLEL = 0x4000;
        /// <summary>
        /// Перспективная проекция
        /// </summary>
        public const int VIEW_PR_PERSPECTIVE = 0x8000;
        /// <summary>
        /// Обновление выделенных объектов. Вызывает перерисовку модели.
        /// </summary>
        public const int VIEW_PR_UPDATE_SELECT = 0x10000;
        /// <summary>
        /// Обновить деревья объектов
        /// </summary>
        public const int UPDATE_TREE_VIEW = 0x20000;
        /// <summary>
        /// Пустое значение
        /// </summary>
        public const double myNaN = 1e+07;
        /// <summary>
        /// Число PI
        /// </summary>
        public const double M_PI = 3.141592653589793;
    }
}
