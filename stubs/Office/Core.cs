// Stands in for the Office object library (Microsoft.Office.Core): the command bars an add-in puts
// its buttons on, with only the members the add-in and its host use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }

    public enum MsoControlType
    {
        msoControlButton = 1
    }

    public enum MsoButtonStyle
    {
        msoButtonIconAndCaption = 3
    }

    public enum MsoBarPosition
    {
        msoBarTop = 1
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public class CommandBars : IEnumerable
    {
        private List<CommandBar> bars = new List<CommandBar>();

        internal CommandBars()
        {
        }

        /// <summary>
        /// Looks a bar up by name; as in Office, a name that no bar has throws.
        /// </summary>
        public CommandBar this[object Index]
        {
            get
            {
                CommandBar bar = this.bars.Find(b => b.Name == (string)Index);
                if (bar == null)
                {
                    throw new ArgumentException("无效的过程调用或参数");
                }
                return bar;
            }
        }

        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            CommandBar bar = new CommandBar(this, Name as string);
            this.bars.Add(bar);
            return bar;
        }

        internal void Remove(CommandBar bar)
        {
            this.bars.Remove(bar);
        }

        public IEnumerator GetEnumerator()
        {
            return this.bars.GetEnumerator();
        }
    }

    public class CommandBar
    {
        private CommandBars parent;
        private CommandBarControls controls = new CommandBarControls();

        internal CommandBar(CommandBars parent, string name)
        {
            this.parent = parent;
            this.Name = name;
        }

        public string Name { get; private set; }

        public bool Visible { get; set; }

        public CommandBarControls Controls
        {
            get { return this.controls; }
        }

        public void Delete()
        {
            this.parent.Remove(this);
        }
    }

    public class CommandBarControls : IEnumerable
    {
        private List<CommandBarControl> controls = new List<CommandBarControl>();

        internal CommandBarControls()
        {
        }

        /// <summary>
        /// Every control made is a button, the only type the add-in asks for.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl control = new CommandBarButton();
            this.controls.Add(control);
            return control;
        }

        public IEnumerator GetEnumerator()
        {
            return this.controls.GetEnumerator();
        }
    }

    public class CommandBarControl
    {
        internal CommandBarControl()
        {
        }

        public string Caption { get; set; }
    }

    public class CommandBarButton : CommandBarControl
    {
        internal CommandBarButton()
        {
        }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public MsoButtonStyle Style { get; set; }

        public stdole.IPictureDisp Picture { get; set; }

        /// <summary>
        /// Raises Click as Office does when the user presses the button.
        /// </summary>
        public void Execute()
        {
            bool cancelDefault = false;
            if (this.Click != null)
            {
                this.Click(this, ref cancelDefault);
            }
        }
    }
}
