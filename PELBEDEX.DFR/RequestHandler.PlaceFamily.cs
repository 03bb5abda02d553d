using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.IO;
using System.Linq;

namespace PELBEDEX.DFR
{
    public partial class RequestHandler
    {
        /// <summary>
        /// Loads the family at Request.FilePath into the active document, or takes the loaded
        /// family of that name, and prompts the user to place its first type. With
        /// Settings.IsHideDrawingFinder the pane is hidden while placing and shown again afterwards
        /// unless Settings.IsKeepHideDrawingFinderAfterPlacing.
        /// </summary>
        void PlaceFamily(UIApplication uiapp)
        {
            DockablePane pane = null;
            try
            {
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document document = uidoc.Document;
                FamilySymbol symbol;
                using (Transaction transaction = new Transaction(document, "Load family"))
                {
                    transaction.Start();
                    if (!document.LoadFamily(Request.FilePath, out Family family))
                    {
                        // Revit loads no family of a name the document already holds.
                        string familyName = Path.GetFileNameWithoutExtension(Request.FilePath);
                        family = new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>().First(f => f.Name == familyName);
                    }

                    symbol = (FamilySymbol)document.GetElement(family.GetFamilySymbolIds().First());
                    if (!symbol.IsActive)
                    {
                        symbol.Activate();
                    }

                    transaction.Commit();
                }

                if (Settings.IsHideDrawingFinder)
                {
                    pane = uiapp.GetDockablePane(DFRApplication.DrawingFinderPaneId);
                    pane.Hide();
                }

                uidoc.PromptForFamilyInstancePlacement(symbol);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // The user ended the placement.
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, "PlaceFamily");
            }

            if (pane != null && !Settings.IsKeepHideDrawingFinderAfterPlacing)
            {
                pane.Show();
            }
        }
    }
}
