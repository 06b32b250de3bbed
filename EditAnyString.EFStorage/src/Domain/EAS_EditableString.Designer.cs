using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace EditAnyString.EFStorage.Domain
{
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="EFStorage", Name="EAS_EditableString")]
    [DataContractAttribute(IsReference=true)]
    public class EAS_EditableString : EntityObject
    {
        public static EAS_EditableString CreateEAS_EditableString(global::System.Int32 key)
        {
            EAS_EditableString eAS_EditableString = new EAS_EditableString();
            eAS_EditableString.Key = key;
            return eAS_EditableString;
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Key
        {
            get
            {
                return _Key;
            }
            set
            {
                if (_Key != value)
                {
                    ReportPropertyChanging("Key");
                    _Key = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Key");
                }
            }
        }
        private global::System.Int32 _Key;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Context
        {
            get
            {
                return _Context;
            }
            set
            {
                ReportPropertyChanging("Context");
                _Context = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Context");
            }
        }
        private global::System.String _Context;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Value
        {
            get
            {
                return _Value;
            }
            set
            {
                ReportPropertyChanging("Value");
                _Value = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Value");
            }
        }
        private global::System.String _Value;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> Index
        {
            get
            {
                return _Index;
            }
            set
            {
                ReportPropertyChanging("Index");
                _Index = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Index");
            }
        }
        private Nullable<global::System.Int32> _Index;
    }
}
