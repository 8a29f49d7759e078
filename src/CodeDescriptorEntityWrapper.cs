/*
 * Exposes a CodeDescriptor's name, code type and description as string properties for editing.
 * Each setter first asks the descriptor whether the new value is allowed and writes it only if
 * that check passes. The outcome goes into ErrorList under the property's name: an empty string on
 * success, the check's message text on failure. Code type is shown and accepted as description
 * text rather than as the raw enum value.
 */
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.SoftwareSystems.Implementation;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Utilities;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// Class for wrapping the <see cref="CodeDescriptor"/> entity.
    /// </summary>
    public class CodeDescriptorEntityWrapper: NamedEntityWrapper<CodeDescriptor>
    {
        /// <summary>
        /// The same object is passed to the base constructor and kept here so the properties can
        /// reach the CodeDescriptor members directly.
        /// </summary>
        private readonly CodeDescriptor codeDescriptor;
        
        /// <summary>
        /// Constructor for the CodeDescriptor Wrapper. 
        /// </summary>
        /// <param name="codeDescriptor">The <see cref="CodeDescriptor"/> entity to wrap.</param>
        public CodeDescriptorEntityWrapper(CodeDescriptor codeDescriptor)
            : base(codeDescriptor)
        {
            this.codeDescriptor = codeDescriptor;
        }

        /// <summary>
        /// The name of the code descriptor to wrap.
        /// </summary>
        public string CodeName
        {
            get
            {
                return this.codeDescriptor.Name;
            }
            set
            {
                // Validation runs before any write, so a rejected name never reaches the entity.
                var check = this.codeDescriptor.CheckSetName(value);
                if (check)
                {
                    this.codeDescriptor.Name = value;
                    // Setting the entry to empty clears an error left by an earlier failed attempt
                    // on this property.
                    ErrorList["CodeName"] = string.Empty;
                }
                else
                {
                    // The entity keeps its previous name, so the getter still returns the old
                    // value while the error is shown.
                    ErrorList["CodeName"] = check.MessageText;
                }
            }
        }

        /// <summary>
        /// The code type of the code descriptor to wrap.
        /// </summary>
        public string CodeType
        {
            get
            {
                // The getter returns description text, so the setter expects the same description
                // strings and not enum identifiers.
                return EnumDescriptionConverter.GetEnumKeyDescription(this.codeDescriptor.CodeType);
            }
            set
            {
                // The description text is converted back to the enum before the check, so
                // validation sees the enum value.
                CodeTypeEnum val = (CodeTypeEnum)EnumDescriptionConverter.GetEnumValue(typeof(CodeTypeEnum), value);

                var check = this.codeDescriptor.CheckSetCodeType(val);
                if (check)
                {
                    this.codeDescriptor.CodeType = val;
                    ErrorList["CodeType"] = string.Empty;
                }
                else
                {
                    ErrorList["CodeType"] = check.MessageText;
                }
            }
        }

        /// <summary>
        /// The code description of the code descriptor to wrap.
        /// </summary>
        public string CodeDescription
        {
            get
            {
                return this.codeDescriptor.Description;
            }
            set
            {
                var check = this.codeDescriptor.CheckSetDescription(value);
                if (check)
                {
                    this.codeDescriptor.Description = value;
                    ErrorList["CodeDescription"] = string.Empty;
                }
                else
                {
                    // As with the other setters, a rejected description leaves the stored one
                    // unchanged.
                    ErrorList["CodeDescription"] = check.MessageText;
                }
            }
        }
    }
}
