using System.Runtime.Serialization;

namespace Quaredex.DTO.TestTemplate
{
    /// <summary>
    /// Namespace is empty, so the DataContract serializer writes element names with no XML
    /// namespace.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TemplateNavGroup
    {
        [DataMember]
        public string Value { get; set; } // Node name substituion descriptor
        [DataMember]
        public string SubGroupType { get; set; } // If Node is part of group, descriptor of Node's group
        [DataMember]
        public string Path { get; set; } // Path to the Node. Not Name + Value because this can be constructed from Label, Value, SubGroupType of parent

        [DataMember]
        public bool IsEditable { get; set; } // If the Node is editable. Cells may not be editable. Group nodes may not be editable.

        private TemplateNavGroup[] _subGroups;
        /// <summary>
        /// With EmitDefaultValue off, a null child list is left out of the output instead of being
        /// written as nil.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public TemplateNavGroup[] SubGroups
        {
            // Readers never see null. An unset list reads as a new empty array on each call, so
            // items put into that returned array are not kept.
            get => _subGroups ?? new TemplateNavGroup[] {};
            set => _subGroups = value;
        }
    }
}
