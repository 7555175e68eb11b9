// Stand-in for Add-in Express's command bar components and ADXOutlookAppEvents: the host raises their events.
namespace AddinExpress.MSO
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    [Flags]
    public enum ADXOlExplorerItemTypes
    {
        olExplorerItemContact = 4
    }

    [Flags]
    public enum ADXOlInspectorItemTypes
    {
        olInspectorItemNone = 0
    }

    public enum ADXMsoButtonStyle
    {
        msoButtonIconAndCaption = 3
    }

    public delegate void ADXClick_EventHandler(object sender);

    public delegate void ADXOlExplorer_EventHandler(object sender, object explorer);

    public class ADXCommandBarControlCollection : List<ADXCommandBarControl>
    {
        public ADXCommandBarControl Add(Type controlType, string controlTag, int id, int before, bool temporary)
        {
            var control = (ADXCommandBarControl)Activator.CreateInstance(controlType);
            control.ControlTag = controlTag;
            control.Temporary = temporary;
            if (before < 1 || before > Count)
            {
                Add(control);
            }
            else
            {
                Insert(before - 1, control);
            }
            return control;
        }
    }

    public abstract class ADXCommandBarControl : Component
    {
        protected ADXCommandBarControl()
        {
            Enabled = true;
        }

        protected ADXCommandBarControl(IContainer container) : this()
        {
            container.Add(this);
        }

        public string Caption { get; set; }
        public string ControlTag { get; set; }
        public bool Temporary { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
    }

    public class ADXCommandBarPopup : ADXCommandBarControl
    {
        public ADXCommandBarPopup(IContainer container) : base(container)
        {
        }

        public ADXCommandBarControlCollection Controls { get; } = new ADXCommandBarControlCollection();
        public ADXOlExplorerItemTypes OlExplorerItemTypes { get; set; }
        public ADXOlInspectorItemTypes OlInspectorItemTypes { get; set; }
        public string TooltipText { get; set; }
        public int UpdateCounter { get; set; }
    }

    public class ADXCommandBarButton : ADXCommandBarControl
    {
        public Color ImageTransparentColor { get; set; }
        public ImageList ImageList { get; set; }
        public int Image { get; set; }
        public ADXMsoButtonStyle Style { get; set; }

        public event ADXClick_EventHandler Click;

        public Image GetImage()
        {
            return ImageList.Images[Image];
        }

        public void RaiseClick()
        {
            Click?.Invoke(this);
        }
    }

    public class ADXOlExplorerCommandBar : Component
    {
        public ADXOlExplorerCommandBar(IContainer container)
        {
            container.Add(this);
            Visible = true;
        }

        public string CommandBarName { get; set; }
        public string CommandBarTag { get; set; }
        public ADXCommandBarControlCollection Controls { get; } = new ADXCommandBarControlCollection();
        public ADXOlExplorerItemTypes ItemTypes { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public bool UseForRibbon { get; set; }
        public bool Visible { get; set; }
    }

    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXOlExplorer_EventHandler ExplorerSelectionChange;

        public void RaiseExplorerSelectionChange(object explorer)
        {
            ExplorerSelectionChange?.Invoke(this, explorer);
        }
    }
}
