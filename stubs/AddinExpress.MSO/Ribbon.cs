// Stand-in for Add-in Express's ribbon components: the host raises a dynamic menu's OnCreate and a button's OnClick.
namespace AddinExpress.MSO
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;

    [Flags]
    public enum ADXRibbons
    {
        ADXRibbon_Explorer = 1,
        ADXRibbon_Inspector = 2
    }

    public enum ADXRibbonXControlSize
    {
        Large
    }

    public delegate void ADXRibbonCreateMenu_EventHandler(object sender, ADXRibbonCreateMenuEventArgs e);

    public delegate void ADXRibbonOnAction_EventHandler(object sender, object control, bool pressed);

    public class ADXRibbonCreateMenuEventArgs : EventArgs
    {
        internal readonly List<ADXRibbonControl> Controls = new List<ADXRibbonControl>();

        public void Clear()
        {
            Controls.Clear();
        }

        public void AddControl(ADXRibbonControl control)
        {
            Controls.Add(control);
        }
    }

    public abstract class ADXRibbonControl : Component
    {
        protected ADXRibbonControl()
        {
            Enabled = true;
        }

        protected ADXRibbonControl(IContainer container) : this()
        {
            container.Add(this);
        }

        public List<ADXRibbonControl> Controls { get; } = new List<ADXRibbonControl>();
        public string Caption { get; set; }
        public string Id { get; set; }
        public ADXRibbons Ribbons { get; set; }
        public bool Enabled { get; set; }
    }

    public class ADXRibbonTab : ADXRibbonControl
    {
        public ADXRibbonTab(IContainer container) : base(container)
        {
        }

        public string IdMso { get; set; }
    }

    public class ADXRibbonGroup : ADXRibbonControl
    {
        public ADXRibbonGroup(IContainer container) : base(container)
        {
        }

        public Color ImageTransparentColor { get; set; }
        public string InsertAfterIdMso { get; set; }
    }

    public class ADXRibbonMenu : ADXRibbonControl
    {
        public ADXRibbonMenu(IContainer container) : base(container)
        {
        }

        public bool Dynamic { get; set; }
        public string ImageMso { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXRibbonXControlSize Size { get; set; }
        public string SuperTip { get; set; }

        public event ADXRibbonCreateMenu_EventHandler OnCreate;

        public List<ADXRibbonControl> RaiseOnCreate()
        {
            var e = new ADXRibbonCreateMenuEventArgs();
            OnCreate?.Invoke(this, e);
            return e.Controls;
        }
    }

    public class ADXRibbonButton : ADXRibbonControl
    {
        public string ImageMso { get; set; }
        public Color ImageTransparentColor { get; set; }
        public bool ShowCaption { get; set; }

        public event ADXRibbonOnAction_EventHandler OnClick;

        public void RaiseOnClick()
        {
            OnClick?.Invoke(this, this, false);
        }
    }
}
