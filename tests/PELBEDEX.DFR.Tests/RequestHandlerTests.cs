/*
 * Drives RequestHandler against a Revit Document the test creates itself. Each case puts a request
 * and a file path into the handler's Request and calls Execute with a UIApplication over that
 * document. It then counts the placed family instances and the times the switch-end event fired.
 * Loading one .rfa twice is expected to keep a single Family and place two instances.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Linq;
using Xunit;

namespace PELBEDEX.DFR.Tests
{
    [Collection("Settings")]
    public class RequestHandlerTests
    {
        private readonly Document _document = new Document();
        private readonly UIApplication _uiapp;
        private readonly RequestHandler _handler = new RequestHandler();
        /// <summary>
        /// Counts WebView2RevitBrowserSwitchEnd firings; xUnit builds a new instance for each test,
        /// so it starts at zero every time.
        /// </summary>
        private int _switchEnds;

        public RequestHandlerTests()
        {
            _uiapp = new UIApplication(_document, new Rectangle(0, 0, 1600, 900));
            _handler.WebView2RevitBrowserSwitchEnd += () => _switchEnds++;
        }

        private FamilyInstance[] PlacedInstances()
        {
            return new FilteredElementCollector(_document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToArray();
        }

        private void LoadRFA(string filePath)
        {
            // The id and path are both set before Execute, so the pending request carries the file
            // it must load.
            _handler.Request.Make(RequestId.LoadRFAFile);
            _handler.Request.FilePath = filePath;
            _handler.Execute(_uiapp);
        }

        [Fact]
        public void Execute_LoadsTheRFAFamilyPromptsItsPlacementAndEndsTheSwitch()
        {
            using (var folder = new TestFolder())
            {
                // Write fills the file with 2048 zero bytes; the family is expected to take the
                // file name without its extension.
                LoadRFA(folder.Write("Door_3d_.rfa"));

                FamilyInstance placed = Assert.Single(PlacedInstances());
                Assert.Equal("Door_3d_", placed.Symbol.Family.Name);
                Assert.True(placed.Symbol.IsActive);
                Assert.Equal(1, _switchEnds);
            }
        }

        [Fact]
        public void Execute_PlacesAFamilyTheDocumentHoldsAlready()
        {
            using (var folder = new TestFolder())
            {
                string filePath = folder.Write("Door_3d_.rfa");
                LoadRFA(filePath);
                LoadRFA(filePath);

                Assert.Equal(2, PlacedInstances().Count(i => i.Symbol.Family.Name == "Door_3d_"));
                // A single Family after two loads shows that the second load reuses the family
                // already in the document.
                Assert.Single(new FilteredElementCollector(_document).OfClass(typeof(Family)));
            }
        }

        [Fact]
        public void Execute_WithNothingPendingDoesNothing()
        {
            _handler.Execute(_uiapp);

            Assert.Empty(PlacedInstances());
            Assert.Equal(0, _switchEnds);
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void Execute_HidesThePaneWhilePlacingAndShowsItAgainUnlessKeptHidden(bool keepHidden, bool isShownAfter)
        {
            // Settings are static and shared across the Settings collection, so both values are
            // saved here and put back in finally.
            bool wasHidden = Settings.IsHideDrawingFinder;
            bool wasKeptHidden = Settings.IsKeepHideDrawingFinderAfterPlacing;
            try
            {
                Settings.IsHideDrawingFinder = true;
                Settings.IsKeepHideDrawingFinderAfterPlacing = keepHidden;
                using (var folder = new TestFolder())
                {
                    LoadRFA(folder.Write("Door_3d_.rfa"));
                }

                Assert.Single(PlacedInstances());
                Assert.Equal(isShownAfter, _uiapp.GetDockablePane(DFRApplication.DrawingFinderPaneId).IsShown());
            }
            finally
            {
                Settings.IsHideDrawingFinder = wasHidden;
                Settings.IsKeepHideDrawingFinderAfterPlacing = wasKeptHidden;
            }
        }
    }
}
