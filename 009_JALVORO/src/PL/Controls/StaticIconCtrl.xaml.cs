/*
 * Defines a user control whose icon colour, shape geometry and size are kept in four WPF
 * dependency properties, so that markup, styles and bindings can set them on each instance. Each
 * CLR property only forwards to GetValue or SetValue on its registered key, and the constructor
 * loads the control's markup. Any value that nothing sets falls back to its registered default: a
 * black brush, no geometry, and a 15 by 15 size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JALVORO.PL.Controls
{
    /// <summary>
    /// StaticIconCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class StaticIconCtrl : UserControl
    {
        #region 依赖属性
        /// <summary>
        /// 图标颜色依赖属性
        /// </summary>
        public static readonly DependencyProperty FillColorProperty = DependencyProperty.Register(
            "FillColor", typeof(Brush), typeof(StaticIconCtrl), new PropertyMetadata(System.Windows.Media.Brushes.Black));


        /// <summary>
        /// 图片的数据的依赖属性
        /// </summary>
        public static readonly DependencyProperty ImageDataProperty = DependencyProperty.Register(
           "ImageData", typeof(Geometry), typeof(StaticIconCtrl), new PropertyMetadata(null));

        /// <summary>
        /// 图片尺寸的依赖属性
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register(
            "ImageWidth", typeof(double), typeof(StaticIconCtrl), new PropertyMetadata(15d));

        /// <summary>
        /// 图片尺寸的依赖属性
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register(
            "ImageHeight", typeof(double), typeof(StaticIconCtrl), new PropertyMetadata(15d));
        #endregion 依赖属性

        #region 依赖属性包装
        /// <summary>
        /// 图标颜色
        /// </summary>
        public Brush FillColor
        {
            get
            {
                // The cast is needed because GetValue returns object, and it holds because the
                // property was registered with typeof(Brush).
                return (Brush)GetValue(FillColorProperty);
            }
            set
            {
                // Bindings and XAML call SetValue on the dependency property directly and skip
                // this setter, so checks or side effects added here would not run for them.
                SetValue(FillColorProperty, value);
            }
        }

        /// <summary>
        /// 图片数据
        /// </summary>
        public Geometry ImageData
        {
            get
            {
                return (Geometry)GetValue(ImageDataProperty);
            }
            set
            {
                SetValue(ImageDataProperty, value);
            }
        }

        /// <summary>
        /// 图片尺寸
        /// </summary>
        /// <remarks>这个属性和<see cref="MetroMaterialControlBase.Size"/>是重叠的，需要重写</remarks>
        /// <remarks>但是Size也设置了HorizontalAlignment和VerticalAlignment的依赖属性，这里不需要</remarks>
        public double ImageWidth
        {
            get
            {
                // This unboxes the stored double. The default is written as 15d because the
                // registered type is double, and an int default such as 15 would be rejected when
                // the property is registered.
                return (double)GetValue(ImageWidthProperty);
            }
            set
            {
                SetValue(ImageWidthProperty, value);
            }
        }

        /// <summary>
        /// 图片尺寸
        /// </summary>
        /// <remarks>这个属性和<see cref="MetroMaterialControlBase.Size"/>是重叠的，需要重写</remarks>
        /// <remarks>但是Size也设置了HorizontalAlignment和VerticalAlignment的依赖属性，这里不需要</remarks>
        public double ImageHeight
        {
            get
            {
                return (double)GetValue(ImageHeightProperty);
            }
            set
            {
                SetValue(ImageHeightProperty, value);
            }
        }
        #endregion 依赖属性包装

        public StaticIconCtrl()
        {
            // InitializeComponent loads the control's XAML, and without this call its visual
            // content would not be created.
            InitializeComponent();
        }
    }
}
