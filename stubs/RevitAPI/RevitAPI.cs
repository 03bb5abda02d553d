// Plain stand-in for Revit's RevitAPI.dll. Revit is a host program that is not served, so this holds
// only the members the add-in calls, with just enough behaviour to let its code run: a document
// is a list of elements, and loading a family file adds a family with one type named after the file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RevitAPIUI")]

namespace Autodesk.Revit.ApplicationServices
{
    public class ControlledApplication
    {
        /// <summary>
        /// Stand-in only: the host gives the version it plays, such as "2024".
        /// </summary>
        public ControlledApplication(string versionNumber)
        {
            VersionNumber = versionNumber;
        }

        public string VersionNumber { get; }
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode
    {
        Manual
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode)
        {
            Mode = mode;
        }

        public TransactionMode Mode { get; }
    }
}

namespace Autodesk.Revit.Exceptions
{
    /// <summary>
    /// Thrown when the user cancels an interactive operation.
    /// </summary>
    public class OperationCanceledException : Exception
    {
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        NonStructural
    }
}

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public ElementId(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public override bool Equals(object obj)
        {
            return obj is ElementId other && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }

    public class Element
    {
        public ElementId Id { get; internal set; }

        public string Name { get; internal set; }
    }

    public class View : Element
    {
    }

    public class Family : Element
    {
        internal List<ElementId> SymbolIds { get; } = new List<ElementId>();

        public ISet<ElementId> GetFamilySymbolIds()
        {
            return new HashSet<ElementId>(SymbolIds);
        }
    }

    public class FamilySymbol : Element
    {
        public Family Family { get; internal set; }

        public bool IsActive { get; private set; }

        public void Activate()
        {
            IsActive = true;
        }
    }

    public class FamilyInstance : Element
    {
        public FamilySymbol Symbol { get; internal set; }
    }

    public class ElementSet
    {
    }

    public class Rectangle
    {
        public Rectangle(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }

    public class Document
    {
        private readonly List<Element> _elements = new List<Element>();

        /// <summary>
        /// Stand-in only: an empty project whose active view is its one view.
        /// </summary>
        public Document()
        {
            ActiveView = (View)AddElement(new View { Name = "Level 1" });
        }

        public View ActiveView { get; }

        /// <summary>
        /// True while a transaction is open; changes outside one throw, as in Revit.
        /// </summary>
        public bool IsModifiable { get; internal set; }

        internal IEnumerable<Element> Elements => _elements;

        public Element GetElement(ElementId id)
        {
            return _elements.FirstOrDefault(e => e.Id.Equals(id));
        }

        /// <summary>
        /// Loads the family file as a family named after the file with one type of the same
        /// name. Returns false, with no family, when the file is missing or a family of that name
        /// is loaded already.
        /// </summary>
        public bool LoadFamily(string filename, out Family family)
        {
            if (!IsModifiable)
            {
                throw new InvalidOperationException("Modification of the document is forbidden outside a transaction.");
            }

            family = null;
            string name = Path.GetFileNameWithoutExtension(filename);
            if (!File.Exists(filename) || _elements.OfType<Family>().Any(f => f.Name == name))
            {
                return false;
            }

            family = (Family)AddElement(new Family { Name = name });
            var symbol = (FamilySymbol)AddElement(new FamilySymbol { Name = name, Family = family });
            family.SymbolIds.Add(symbol.Id);
            return true;
        }

        internal Element AddElement(Element element)
        {
            element.Id = new ElementId(_elements.Count + 1);
            _elements.Add(element);
            return element;
        }
    }

    public class Transaction : IDisposable
    {
        private readonly Document _document;

        public Transaction(Document document, string name)
        {
            _document = document;
        }

        public void Start()
        {
            _document.IsModifiable = true;
        }

        public void Commit()
        {
            _document.IsModifiable = false;
        }

        public void Dispose()
        {
            _document.IsModifiable = false;
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> _elements;

        public FilteredElementCollector(Document document)
        {
            _elements = document.Elements;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            _elements = _elements.Where(e => e.GetType() == type);
            return this;
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return _elements.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
