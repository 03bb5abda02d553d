// Plain stand-in for Revit's RevitAPIUI.dll. Revit is a host program that is not served, so this
// holds only the members the add-in calls. Members marked "stand-in only" let a host, such as
// examples/RevitHost or a test, play Revit's part: open a document, start the add-in and run the
// external events it raises.
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Succeeded,
        Failed
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);

        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);

        string GetName();
    }

    public enum ExternalEventRequest
    {
        Accepted,
        Pending
    }

    /// <summary>
    /// A raised event waits until the host runs it, as Revit does when it is idle.
    /// </summary>
    public class ExternalEvent
    {
        private static readonly List<ExternalEvent> _events = new List<ExternalEvent>();
        private readonly IExternalEventHandler _handler;
        private bool _isPending;

        private ExternalEvent(IExternalEventHandler handler)
        {
            _handler = handler;
        }

        public static ExternalEvent Create(IExternalEventHandler handler)
        {
            var externalEvent = new ExternalEvent(handler);
            _events.Add(externalEvent);
            return externalEvent;
        }

        public ExternalEventRequest Raise()
        {
            if (_isPending)
            {
                return ExternalEventRequest.Pending;
            }

            _isPending = true;
            return ExternalEventRequest.Accepted;
        }

        /// <summary>
        /// Stand-in only: runs every raised event's handler once.
        /// </summary>
        public static void ExecutePending(UIApplication application)
        {
            foreach (ExternalEvent externalEvent in _events.Where(e => e._isPending).ToList())
            {
                externalEvent._isPending = false;
                externalEvent._handler.Execute(application);
            }
        }
    }

    public class UIApplication
    {
        private readonly Dictionary<DockablePaneId, DockablePane> _panes = new Dictionary<DockablePaneId, DockablePane>();

        /// <summary>
        /// Stand-in only: a session with one open document whose views fill drawingAreaExtents.
        /// </summary>
        public UIApplication(Document document, Rectangle drawingAreaExtents)
        {
            DrawingAreaExtents = drawingAreaExtents;
            ActiveUIDocument = new UIDocument(document, this);
        }

        public UIDocument ActiveUIDocument { get; }

        public Rectangle DrawingAreaExtents { get; }

        public DockablePane GetDockablePane(DockablePaneId id)
        {
            if (!_panes.TryGetValue(id, out DockablePane pane))
            {
                pane = new DockablePane();
                _panes.Add(id, pane);
            }

            return pane;
        }

        /// <summary>
        /// The stand-in has no drawing area to drop the files into, so nothing is imported.
        /// </summary>
        public static void DoDragDrop(ICollection<string> fileNames)
        {
        }
    }

    public class UIDocument
    {
        private readonly UIApplication _application;

        internal UIDocument(Document document, UIApplication application)
        {
            Document = document;
            _application = application;
        }

        public Document Document { get; }

        /// <summary>
        /// The active view is the one open view, filling the drawing area.
        /// </summary>
        public IList<UIView> GetOpenUIViews()
        {
            return new List<UIView> { new UIView(Document.ActiveView.Id, _application.DrawingAreaExtents) };
        }

        /// <summary>
        /// The stand-in's user places one instance of the type and ends the prompt.
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            Document.AddElement(new FamilyInstance { Name = familySymbol.Name, Symbol = familySymbol });
        }
    }

    public class UIView
    {
        private readonly Rectangle _rectangle;

        internal UIView(ElementId viewId, Rectangle rectangle)
        {
            ViewId = viewId;
            _rectangle = rectangle;
        }

        public ElementId ViewId { get; }

        public Rectangle GetWindowRectangle()
        {
            return _rectangle;
        }
    }

    public class UIControlledApplication
    {
        private readonly UIApplication _application;

        /// <summary>
        /// Stand-in only: the start-up view of the session for the given Revit version.
        /// </summary>
        public UIControlledApplication(UIApplication application, string versionNumber)
        {
            _application = application;
            ControlledApplication = new ControlledApplication(versionNumber);
        }

        public ControlledApplication ControlledApplication { get; }

        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            _application.GetDockablePane(id);
        }

        public RibbonPanel CreateRibbonPanel(string panelName)
        {
            return new RibbonPanel();
        }
    }

    public class RibbonPanel
    {
        public RibbonItem AddItem(RibbonItemData itemData)
        {
            return new PushButton();
        }
    }

    public class RibbonItemData
    {
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className)
        {
        }
    }

    public class RibbonItem
    {
    }

    public class PushButton : RibbonItem
    {
    }

    public class DockablePaneId
    {
        public DockablePaneId(Guid guid)
        {
            Guid = guid;
        }

        public Guid Guid { get; }

        public override bool Equals(object obj)
        {
            return obj is DockablePaneId other && other.Guid == Guid;
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }
    }

    public class DockablePane
    {
        private bool _isShown = true;

        internal DockablePane()
        {
        }

        public void Show()
        {
            _isShown = true;
        }

        public void Hide()
        {
            _isShown = false;
        }

        public bool IsShown()
        {
            return _isShown;
        }
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public class DockablePaneProviderData
    {
        public FrameworkElement FrameworkElement { get; set; }

        public DockablePaneState InitialState { get; set; }
    }

    public class DockablePaneState
    {
        public DockPosition DockPosition { get; set; }
    }

    public enum DockPosition
    {
        Right
    }
}
