using System;
using System.Collections;
using System.Collections.Generic;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Defines the Property Set contract
    /// </summary>
    public class WPropertySetContract
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public WPropertySetContract()
        {
        }

        /// <summary>
        /// Base class for all contracts. Implements all the common methods for a contract.
        /// </summary>
        public abstract class ContractBase : IEnumerable<KeyValuePair<WPropertyName.PropertyNameBase, bool>>
        {
            /// <summary>
            /// Gets the list of Supported PropertyNames for this contract. Each entry is an object, where the first value is the property name and
            /// the second is a boolean value that is true if the property is readonly, false if it is rewritable.
            /// </summary>
            public Dictionary<WPropertyName.PropertyNameBase, bool> SupportedPropertyNames { get; protected set; }

            /// <summary>
            /// Initializes a new instance of the ContractBase class.
            /// </summary>
            protected ContractBase()
            {
                // Every contract starts with an empty table and the derived constructors fill it.
                // An empty table makes the base Contains reject every name, so a contract that
                // adds nothing accepts no properties at all.
                SupportedPropertyNames = new Dictionary<WPropertyName.PropertyNameBase, bool>();
            }

            /// <summary>
            /// Determine if the given property name is supported by this contract?
            /// </summary>
            /// <param name="name">The property name that needs to be checked.</param>
            /// <returns>True if the property is supported, false otherwise.</returns>
            public virtual bool Contains(WPropertyName.PropertyNameBase name)
            {
                // An empty table means no property is allowed here, not that any is. Only Freeform
                // accepts everything, and it does so by overriding Contains rather than by leaving
                // the table empty.
                if (SupportedPropertyNames.Count == 0)  // Contract is expecting no properties. Freeform contracts always return true
                {
                    return false;
                }

                // Keys are PropertyNameBase instances with no Equals or GetHashCode override
                // shown, so lookup matches by reference. Only the shared static name objects will
                // match; a second instance built from the same class would not.
                return SupportedPropertyNames.ContainsKey(name);
            }

            /// <summary>
            /// Determines if the given property passes validation against this contract.
            /// </summary>
            /// <param name="name">The property name that needs to be checked.</param>
            /// <param name="value">The value that needs to be checked.</param>
            /// <returns>true if the value provided is valid; otherwise false</returns>
            public virtual bool ValidateProperty(WPropertyName.PropertyNameBase name, WPropertyValue value)
            {
                // Names outside the contract fail validation here instead of throwing, unlike
                // IsPropertyReadonly.
                if (!Contains(name))
                {
                    return false;
                }

                // The runtime type must equal ValueType exactly; a subclass of the expected value
                // type is rejected. A null value throws NullReferenceException here instead of
                // returning false. For example, SaveForm.FileName expects WStringProperty, so a
                // WRawJsonProperty passed for it returns false even if it holds the same text.
                return name.ValueType == value.GetType();
            }

            /// <summary>
            /// Determines if the property value is rewritable or an output and is marked as readonly.
            /// </summary>
            /// <param name="name">The property name to check.</param>
            /// <returns>
            /// true if the property has a readonly value marked; otherwise false.
            /// </returns>
            /// <exception cref="ArgumentOutOfRangeException"></exception>
            public virtual bool IsPropertyReadonly(WPropertyName.PropertyNameBase name)
            {
                if (!Contains(name))
                {
                    // An unknown name throws here, so callers should check Contains first when the
                    // name may not belong to the contract.
                    throw new ArgumentOutOfRangeException("name");
                }

                // The stored flag is the answer: true means the property is readonly, false means
                // it can be rewritten.
                return SupportedPropertyNames[name];
            }

            /// <summary>
            /// Returns an enumerator that iterates through the collection.
            /// </summary>
            /// <returns>
            /// A <see cref="IEnumerator{T}"/> instance that can be used to iterate
            /// through the collection of properties and whether they are readonly or not.
            /// </returns>
            public IEnumerator<KeyValuePair<WPropertyName.PropertyNameBase, bool>> GetEnumerator()
            {
                // Enumeration yields the live table entries, each a name paired with its readonly
                // flag. Adding to SupportedPropertyNames while enumerating will invalidate the
                // enumerator.
                return SupportedPropertyNames.GetEnumerator();
            }

            /// <summary>
            /// Returns an enumerator that iterates through the collection.
            /// </summary>
            /// <returns>
            /// A <see cref="IEnumerator"/> instance that can be used to iterate through the collection
            /// of properties and whether they are readonly or not.
            /// </returns>
            IEnumerator IEnumerable.GetEnumerator()
            {
                // The non-generic path returns the same dictionary enumerator, so both forms see
                // the same entries.
                return SupportedPropertyNames.GetEnumerator();
            }
        }


        /// <summary>
        /// A freeform property set contract with support for all known and unknown property names with unlimited writes.
        /// </summary>
        public class Freeform : ContractBase
        {
            /// <summary>
            /// Determine if the given property name is supported by this contract?
            /// </summary>
            /// <param name="name">The property name that needs to be checked.</param>
            /// <returns>True if the property is supported, false otherwise.</returns>
            public override bool Contains(WPropertyName.PropertyNameBase name)
            {
                // Freeform accepts any name, including names from any form class and names not in
                // its own table, which stays empty.
                return true;
            }

            /// <summary>
            /// Determines if the given property passes validation against this contract.
            /// </summary>
            /// <param name="name">The property name that needs to be checked.</param>
            /// <param name="value">The value that needs to be checked.</param>
            /// <returns>true if the value provided is valid; otherwise false</returns>
            public override bool ValidateProperty(WPropertyName.PropertyNameBase name, WPropertyValue value)
            {
                // Value types are not checked, so any value, including null, passes for any name.
                return true;
            }

            /// <summary>
            /// Determines if the property value is rewritable or an output and is marked as readonly.
            /// </summary>
            /// <param name="name">The property name to check.</param>
            /// <returns>
            /// true if the property has a readonly value marked; otherwise false.
            /// </returns>
            public override bool IsPropertyReadonly(WPropertyName.PropertyNameBase name)
            {
                // Nothing is readonly and no name throws here, unlike the base class, which throws
                // for unknown names.
                return false;
            }
        }

        /// <summary>
        /// A property set contract used to initialize the save form.
        /// </summary>
        public class SaveFormOnInitialize : ContractBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="SaveFormOnInitialize"/> class.
            /// </summary>
            public SaveFormOnInitialize()
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so each name can
                // appear only once per contract. The bool is the readonly flag: false lets the
                // other side rewrite the value.
                SupportedPropertyNames.Add(WPropertyName.SaveForm.FileName, false);
                SupportedPropertyNames.Add(WPropertyName.SaveForm.StartingLocation, false);
                SupportedPropertyNames.Add(WPropertyName.SaveForm.StartingProfile, false);
                // The ID of the source document is passed in for reference and marked readonly, so
                // it cannot be rewritten.
                SupportedPropertyNames.Add(WPropertyName.SaveForm.OriginalDocumentID, true);
            }
        }

        /// <summary>
        /// A property set contract used to return results from the save form.
        /// </summary>
        public class SaveFormOnOK : ContractBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="SaveFormOnOK"/> class.
            /// </summary>
            public SaveFormOnOK()
            {
                // Every result of the save form is marked readonly, so the receiver reads these
                // values and does not write them back.
                SupportedPropertyNames.Add(WPropertyName.SaveForm.FileName, true);
                SupportedPropertyNames.Add(WPropertyName.SaveForm.NewDocument, true);
                SupportedPropertyNames.Add(WPropertyName.SaveForm.SaveLocation, true);
            }
        }

        /// <summary>
        /// A property set contract used to initialize the open form.
        /// </summary>
        public class OpenFormOnInitialize : ContractBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="OpenFormOnInitialize"/> class.
            /// </summary>
            public OpenFormOnInitialize()
            {
                // This contract has exactly one entry, so only the starting location can be sent
                // in.
                SupportedPropertyNames.Add(WPropertyName.OpenForm.StartingLocation, false);
            }
        }

        /// <summary>
        /// A property set contract used to return results from the open form.
        /// </summary>
        public class OpenFormOnOK : ContractBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="OpenFormOnOK"/> class.
            /// </summary>
            public OpenFormOnOK()
            {
                // These are the results of the open form, all readonly. SelectedAction carries a
                // WIntegerProperty value.
                SupportedPropertyNames.Add(WPropertyName.OpenForm.SelectedDocuments, true);
                SupportedPropertyNames.Add(WPropertyName.OpenForm.SelectedDocumentsParentID, true);
                SupportedPropertyNames.Add(WPropertyName.OpenForm.SelectedAction, true);
            }
        }

        /// <summary>
        /// A property set contract used to initialize the new version form.
        /// </summary>
        public class NewVersionFormOnInitialize : ContractBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="NewVersionFormOnInitialize"/> class.
            /// </summary>
            public NewVersionFormOnInitialize()
            {
                // The document ID that is being versioned is readonly, while the starting profile
                // can still be edited.
                SupportedPropertyNames.Add(WPropertyName.NewVersionForm.OriginalDocumentID, true);
                SupportedPropertyNames.Add(WPropertyName.NewVersionForm.StartingProfile, false);
            }
        }

        /// <summary>
        /// A property set contract used to return results from the new version form.
        /// </summary>
        public class NewVersionFormOnOK : ContractBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="NewVersionFormOnOK"/> class.
            /// </summary>
            public NewVersionFormOnOK()
            {
                // The new version form returns only the new version document.
                SupportedPropertyNames.Add(WPropertyName.NewVersionForm.NewVersionDocument, true);
            }
        }

        /// <summary>
        /// A property set contract used to initialize the send and file form.
        /// </summary>
        public class SendAndFileFormOnInitialize : ContractBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="SendAndFileFormOnInitialize"/> class.
            /// </summary>
            public SendAndFileFormOnInitialize()
            {
                // The option flags are writable in the initialize contract. OptionSendFile is not
                // listed here, so it fails Contains for this contract.
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.OptionDelete, false);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.OptionPrint, false);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.OptionFileAsPrivate, false);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.OptionCustomOption, false);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.OptionDocket, false);
                // The recent and suggested locations are readonly in both send and file contracts.
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.RecentLocations, true);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.SuggestedLocations, true);

                // FilingDestination is readonly, while NewFilingDestination stays writable to
                // carry the destination chosen in the dialog.
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.FilingDestination, true);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.NewFilingDestination, false);
            }
        }

        /// <summary>
        /// A property set contract used to return results from the upload and attachment form's ok button.
        /// </summary>
        public class SendAndFileFormOnOK : ContractBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="SendAndFileFormOnOK"/> class.
            /// </summary>
            public SendAndFileFormOnOK()
            {
                // This mirrors the initialize contract with two differences: OptionDocket becomes
                // readonly and OptionSendFile is added as writable.
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.OptionDelete, false);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.OptionPrint, false);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.OptionFileAsPrivate, false);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.OptionCustomOption, false);
                // OptionDocket is writable in SendAndFileFormOnInitialize but readonly here.
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.OptionDocket, true);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.OptionSendFile, false);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.RecentLocations, true);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.SuggestedLocations, true);

                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.FilingDestination, true);
                SupportedPropertyNames.Add(WPropertyName.SendAndFileForm.NewFilingDestination, false);
            }
        }

        /// <summary>
        /// A property set contract used to initialize the insert attachment form.
        /// </summary>
        public class InsertAttachmentFormOnInitialize : ContractBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="InsertAttachmentFormOnInitialize"/> class.
            /// </summary>
            public InsertAttachmentFormOnInitialize()
            {
                // Like the open form, only the starting location can be sent in.
                SupportedPropertyNames.Add(WPropertyName.InsertAttachmentForm.StartingLocation, false);
            }
        }

        /// <summary>
        /// A property set contract used to return results from the insert attachment form's ok button.
        /// </summary>
        public class InsertAttachmentFormOnOK : ContractBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="InsertAttachmentFormOnOK"/> class.
            /// </summary>
            public InsertAttachmentFormOnOK()
            {
                // The same three result names as OpenFormOnOK, but they are separate
                // InsertAttachmentForm instances. Because keys match by reference, OpenForm names
                // will not match in this contract.
                SupportedPropertyNames.Add(WPropertyName.InsertAttachmentForm.SelectedDocuments, true);
                SupportedPropertyNames.Add(WPropertyName.InsertAttachmentForm.SelectedDocumentsParentID, true);
                SupportedPropertyNames.Add(WPropertyName.InsertAttachmentForm.SelectedAction, true);
            }
        }
    }
}
