// Stand-in for the host tool's entity model: element framework, checks, messages and wrapper bases.
// Plain classes with only the members that src/ calls; values are kept in fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.Core
{
    /// <summary>A message for the tool's message window.</summary>
    public class RawMessage
    {
        public RawMessage(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public SubmittedMessage Submit()
        {
            return new SubmittedMessage(this);
        }
    }

    /// <summary>A submitted message; Display() writes it to standard error, the stand-in for the message window.</summary>
    public class SubmittedMessage
    {
        private readonly RawMessage message;

        internal SubmittedMessage(RawMessage message)
        {
            this.message = message;
        }

        public void Display()
        {
            Console.Error.WriteLine(message.Text);
        }
    }
}

namespace torneTec.SystemDesk.Algorithms
{
    /// <summary>One point of a lookup table.</summary>
    public class XYValue
    {
        public XYValue()
        {
        }

        public XYValue(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}

namespace torneTec.SystemDesk.Entities.EntityFoundation
{
    /// <summary>Marks a wrapper property whose value needs no name check.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DisableNamedEntityChecksAttribute : Attribute
    {
    }
}

namespace torneTec.SystemDesk.Entities.EntityFoundation.Core
{
    public interface IBaseElement : INotifyPropertyChanged
    {
    }

    public interface INamedEntity : IBaseElement
    {
        string Name { get; }

        string QualifiedName { get; }

        ElementCheckResult CheckGetName();

        ElementCheckResult CheckGetQualifiedName();
    }

    /// <summary>The result of a check: success (Empty) or a failure with its message.</summary>
    public class ElementCheckResult
    {
        public static readonly ElementCheckResult Empty = new ElementCheckResult(null);

        public ElementCheckResult(RawMessage message)
        {
            Message = message;
        }

        public RawMessage Message { get; }

        public string MessageText
        {
            get { return Message == null ? string.Empty : Message.Text; }
        }

        public static implicit operator bool(ElementCheckResult result)
        {
            return result.Message == null;
        }

        internal static ElementCheckResult That(bool passed, string failureText)
        {
            return passed ? Empty : new ElementCheckResult(new RawMessage(failureText));
        }

        internal static ElementCheckResult Finite(double value, string what)
        {
            return That(double.IsFinite(value), what + " must be a finite number.");
        }

        internal static ElementCheckResult NotNegative(double value, string what)
        {
            return That(double.IsFinite(value) && value >= 0, what + " must be a finite number not below 0.");
        }

        internal static ElementCheckResult Positive(double value, string what)
        {
            return That(double.IsFinite(value) && value > 0, what + " must be a finite number above 0.");
        }
    }

    /// <summary>Base of every model element: owner, deletion and change notices.</summary>
    public class BaseElement : IBaseElement
    {
        private BaseElement owner;
        private bool isDeleted;

        public event PropertyChangedEventHandler PropertyChanged;

        public BaseElement Owner
        {
            get { return owner; }
            set { Set(ref owner, value); }
        }

        public bool IsDeleted
        {
            get { return isDeleted; }
            private set { Set(ref isDeleted, value); }
        }

        public virtual string ElementType
        {
            get { return GetType().Name; }
        }

        /// <summary>The owner's list that holds this element, if any.</summary>
        internal IList ContainingList { get; set; }

        public static string GetMessageText(RawMessage message)
        {
            return message.Text;
        }

        public void Delete()
        {
            if (ContainingList != null)
            {
                ContainingList.Remove(this);
            }

            IsDeleted = true;
        }

        /// <summary>The nearest owning folder.</summary>
        public Namespace Namespace
        {
            get
            {
                for (BaseElement e = Owner; e != null; e = e.Owner)
                {
                    if (e is Namespace)
                    {
                        return (Namespace)e;
                    }
                }

                return null;
            }
        }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>An element with a short name.</summary>
    public class NamedElement : BaseElement, INamedEntity
    {
        private string name;
        private string description;

        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        public string Description
        {
            get { return description; }
            set { Set(ref description, value); }
        }

        /// <summary>The names of the owner chain joined with '/'.</summary>
        public string QualifiedName
        {
            get { return string.Join("/", ChainNames()); }
        }

        public ElementCheckResult CheckSetName(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return ElementCheckResult.That(false, "A name must not be empty.");
            }

            if (!char.IsLetter(value[0]))
            {
                return ElementCheckResult.That(false, "'" + value + "' is not a valid name: it must begin with a letter.");
            }

            foreach (char c in value)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                {
                    return ElementCheckResult.That(false, "'" + value + "' is not a valid name: only letters, digits and '_' are allowed.");
                }
            }

            return ElementCheckResult.Empty;
        }

        public ElementCheckResult CheckGetName()
        {
            return ElementCheckResult.That(!string.IsNullOrEmpty(name), "The " + ElementType + " has no name.");
        }

        public bool TryGetName(out string value)
        {
            value = name;
            return !string.IsNullOrEmpty(name);
        }

        public ElementCheckResult CheckGetQualifiedName()
        {
            return ElementCheckResult.That(!ChainNames().Exists(string.IsNullOrEmpty), "An element in the owner chain of the " + ElementType + " has no name.");
        }

        public ElementCheckResult CheckSetDescription(string value)
        {
            return ElementCheckResult.Empty;
        }

        private List<string> ChainNames()
        {
            List<string> names = new List<string>();
            for (BaseElement e = this; e != null; e = e.Owner)
            {
                if (e is NamedElement)
                {
                    names.Insert(0, ((NamedElement)e).Name);
                }
            }

            return names;
        }
    }

    /// <summary>A folder that gives its elements a group.</summary>
    public class Namespace : NamedElement
    {
    }
}

namespace torneTec.SystemDesk.Entities.EntityFoundation.Utilities
{
    public static class NamespaceExtensions
    {
        /// <summary>Gives the element's nearest owning folder and whether there is one.</summary>
        public static bool TryGetNamespace(this BaseElement element, out Namespace result)
        {
            result = element.Namespace;
            return result != null;
        }
    }
}

namespace torneTec.SystemDesk.Entities.EntityFoundation.Collections
{
    /// <summary>An owner's list of elements; ListChanged fires on add and remove.</summary>
    public class EntityList<T> : BindingList<T> where T : BaseElement
    {
        private readonly BaseElement owner;

        public EntityList(BaseElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            item.ContainingList = this;
            item.Owner = owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            if (item.ContainingList == this)
            {
                item.ContainingList = null;
            }
        }
    }
}

namespace torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers
{
    /// <summary>Error texts by property name; reading a name never set gives null.</summary>
    public class PropertyErrorList : Dictionary<string, string>
    {
        public new string this[string propertyName]
        {
            get
            {
                string text;
                return TryGetValue(propertyName, out text) ? text : null;
            }

            set
            {
                base[propertyName] = value;
            }
        }
    }

    public class BaseEntityWrapper<T>
    {
        public BaseEntityWrapper(T entity)
        {
            EditableEntity = entity;
            ErrorList = new PropertyErrorList();
        }

        public T EditableEntity { get; }

        public PropertyErrorList ErrorList { get; }
    }

    public class NamedEntityWrapper<T> : BaseEntityWrapper<T>
    {
        public NamedEntityWrapper(T entity)
            : base(entity)
        {
        }
    }
}
