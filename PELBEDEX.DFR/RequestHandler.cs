using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Windows;
namespace PELBEDEX.DFR
{
    /// <summary>
    /// IExternalEventHandler lets one obtain access 
    /// to the Revit API from the non-API thread.
    /// </summary>
    public partial class RequestHandler : IExternalEventHandler
    {
        public Action WebView2RevitBrowserSwitchEnd;
        Request m_request = new Request();

        /// <summary>
        /// API request
        /// </summary>
        public Request Request
        {
            get { return m_request; }
        }

        /// <summary>
        /// Return an external event name
        /// </summary>
        public string GetName()
        {
            return "R2020 External Event Sample";
        }

        /// <summary>
        /// Implement execution method here. 
        /// </summary>
        public void Execute(UIApplication uiapp)
        {
            // Taking resets the slot to None, so a repeated raise of the event with no new request
            // does nothing.
            RequestId request = Request.Take();

            switch (request)
            {
                case RequestId.None:
                    {
                        return;
                    }
                case RequestId.LoadRFAFile:
                    {
                        PlaceFamily(uiapp);
                        break;
                    }
                case RequestId.LoadDWGFile:
                    {
                        placeDWG(uiapp);
                        break;
                    }
                    
                default:
                    {
                        return;
                    }
            }

            // Either load has ended: the view model brings the live browser back.
            WebView2RevitBrowserSwitchEnd?.Invoke();
        }

        void placeDWG(UIApplication uiapp)
        {
            // The pointer is moved before the drag starts, since the drop lands where the pointer
            // is.
            this.MoveMouseToActiveView(uiapp);
            var files = new List<string> {Request.FilePath};
            Autodesk.Revit.UI.UIApplication.DoDragDrop(files);
        }

        void MoveMouseToActiveView(UIApplication uiapp)
        {
            try
            {
                Serilog.Log.Information($"Start mouse move");
                var uidoc = uiapp.ActiveUIDocument;
                Autodesk.Revit.DB.View activeView = uidoc.Document.ActiveView;
                IList<Autodesk.Revit.UI.UIView> vuis = uidoc.GetOpenUIViews();
                Autodesk.Revit.UI.UIView uiview = null;
                if (vuis.Count <= 0)
                {
                    return;
                }

                foreach (Autodesk.Revit.UI.UIView uv in vuis)
                {
                    // If no open view matches the active view, uiview stays null and the next call
                    // throws, which the catch below only logs.
                    if (uv.ViewId.Equals(activeView.Id))
                    {
                        uiview = uv;
                        break;
                    }
                }

                var rect = uiview.GetWindowRectangle();
                var viewRect = new Rect(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
                var cursorPos = InterceptMouse.GetCursorPosition();
                var x = 0;
                var y = 0;
                // The panel may sit over the view; when the pointer is on the panel, a point in
                // the view clear of the panel is sought instead.
                var panelCursorPos = DrawingFinderPage.Main.PointFromScreen(cursorPos);
                if (panelCursorPos.X >= 0 && panelCursorPos.Y >= 0 && panelCursorPos.X <= DrawingFinderPage.Main.ActualWidth && panelCursorPos.Y <= DrawingFinderPage.Main.ActualHeight)
                {
                    FindInsertionPoint(rect.Left, rect.Right, rect.Top, rect.Bottom, out x, out y);
                    InterceptMouse.SetCursorPos(x, y);
                }

                // When the pointer is outside the view, it is sent to a point in the view clear of
                // the panel too.
                if (!viewRect.Contains(cursorPos))
                {
                    FindInsertionPoint(rect.Left, rect.Right, rect.Top, rect.Bottom, out x, out y);
                    InterceptMouse.SetCursorPos(x, y);
                }


                return;
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception.Message);
                return;
            }
        }

        /// <summary>
        /// Halves the view rectangle toward the quadrant facing away from the panel's half
        /// containing the center, until the center falls off the panel. For a 1000 by 800 view at
        /// the origin with the panel's left half over the center (500, 400), the next search covers
        /// 500..1000 by 0..400, depending on the vertical half. A rectangle shrunk to a point under
        /// the panel ends the search there.
        /// </summary>
        void FindInsertionPoint(int left, int right, int top, int bot, out int x, out int y)
        {
            double panelWidth = DrawingFinderPage.Main.ActualWidth;
            double panelHeight = DrawingFinderPage.Main.ActualHeight;
            int centerX = (left + right) / 2;
            int centerY = (top + bot) / 2;
            var point = new System.Windows.Point(centerX, centerY);
            var p = DrawingFinderPage.Main.PointFromScreen(point);
            // A center outside the panel's bounds is free, so it becomes the insertion point.
            if (p.X < 0 || p.Y < 0 || p.X > panelWidth || p.Y > panelHeight
                || (right - left <= 1 && bot - top <= 1))
            {
                x = centerX;
                y = centerY;
                return;
            }

            if (p.X < panelWidth / 2 && p.Y < panelHeight / 2)
            {
                FindInsertionPoint(left, centerX, top, centerY, out x, out y);
            }
            else if (p.X < panelWidth / 2 && p.Y >= panelHeight / 2)
            {
                FindInsertionPoint(left, centerX, centerY, bot, out x, out y);
            }
            else if (p.X >= panelWidth / 2 && p.Y < panelHeight / 2)
            {
                FindInsertionPoint(centerX, right, top, centerY, out x, out y);
            }
            else
            {
                FindInsertionPoint(centerX, right, centerY, bot, out x, out y);
            }
        }
    }
}
