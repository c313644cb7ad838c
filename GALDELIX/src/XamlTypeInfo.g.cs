#pragma warning disable 1591

namespace GALDELIX.VK_XamlTypeInfo
{
    /// <summary>
    /// XamlTypeInfoProvider: tells the XAML parser about the app's own types (the controls of
    /// Common.Controls, the pages of Interface): how to make them, their base types, members and
    /// content property. The types of Windows.UI.Xaml are the system's own and are named only.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class XamlTypeInfoProvider
    {
        private readonly global::System.Collections.Generic.Dictionary<global::System.Type, global::Windows.UI.Xaml.Markup.IXamlType> _xamlTypeCacheByType = new global::System.Collections.Generic.Dictionary<global::System.Type, global::Windows.UI.Xaml.Markup.IXamlType>();
        private readonly global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlType> _xamlTypeCacheByName = new global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlType>();

        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByType(global::System.Type type)
        {
            if (type == null)
                return null;

            global::Windows.UI.Xaml.Markup.IXamlType xamlType;
            lock (_xamlTypeCacheByType)
            {
                if (_xamlTypeCacheByType.TryGetValue(type, out xamlType))
                    return xamlType;
            }

            xamlType = CreateXamlType(type);
            if (xamlType != null)
            {
                lock (_xamlTypeCacheByType)
                {
                    _xamlTypeCacheByType[type] = xamlType;
                    _xamlTypeCacheByName[xamlType.FullName] = xamlType;
                }
            }
            return xamlType;
        }

        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return null;

            lock (_xamlTypeCacheByType)
            {
                global::Windows.UI.Xaml.Markup.IXamlType xamlType;
                if (_xamlTypeCacheByName.TryGetValue(typeName, out xamlType))
                    return xamlType;
            }

            // Only the app's own types are looked up by name; the system resolves its own.
            return GetXamlTypeByType(typeof(global::GALDELIX.App).Assembly.GetType(typeName));
        }

        public global::Windows.UI.Xaml.Markup.IXamlMember GetMemberByLongName(string longMemberName)
        {
            int dot = longMemberName.LastIndexOf('.');
            if (dot < 0)
                return null;
            var xamlType = GetXamlTypeByName(longMemberName.Substring(0, dot));
            return xamlType == null ? null : xamlType.GetMember(longMemberName.Substring(dot + 1));
        }

        private global::Windows.UI.Xaml.Markup.IXamlType CreateXamlType(global::System.Type type)
        {
            if (type.Assembly != typeof(global::GALDELIX.App).Assembly)
                return new global::GALDELIX.VK_XamlTypeInfo.XamlSystemBaseType(type.FullName, type);
            return new global::GALDELIX.VK_XamlTypeInfo.XamlUserType(this, type);
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class XamlSystemBaseType : global::Windows.UI.Xaml.Markup.IXamlType
    {
        private readonly string _fullName;
        private readonly global::System.Type _underlyingType;

        public XamlSystemBaseType(string fullName, global::System.Type underlyingType)
        {
            _fullName = fullName;
            _underlyingType = underlyingType;
        }

        public string FullName { get { return _fullName; } }

        public global::System.Type UnderlyingType { get { return _underlyingType; } }

        public virtual global::Windows.UI.Xaml.Markup.IXamlType BaseType { get { return null; } }
        public virtual global::Windows.UI.Xaml.Markup.IXamlMember ContentProperty { get { return null; } }
        public virtual global::Windows.UI.Xaml.Markup.IXamlMember GetMember(string name) { return null; }
        public virtual bool IsArray { get { return false; } }
        public virtual bool IsCollection { get { return false; } }
        public virtual bool IsConstructible { get { return false; } }
        public virtual bool IsDictionary { get { return false; } }
        public virtual bool IsMarkupExtension { get { return false; } }
        public virtual bool IsBindable { get { return false; } }
        public virtual global::Windows.UI.Xaml.Markup.IXamlType ItemType { get { return null; } }
        public virtual global::Windows.UI.Xaml.Markup.IXamlType KeyType { get { return null; } }
        public virtual object ActivateInstance() { return null; }
        public virtual void AddToMap(object instance, object key, object item) { throw new global::System.NotSupportedException(_fullName + " is not a map"); }
        public virtual void AddToVector(object instance, object item) { throw new global::System.NotSupportedException(_fullName + " is not a collection"); }
        public virtual void RunInitializer() { }
        public virtual object CreateFromString(string input) { throw new global::System.NotSupportedException(_fullName + " cannot be made from a string"); }
    }

    /// <summary>
    /// One of the app's types, read through reflection.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class XamlUserType : global::GALDELIX.VK_XamlTypeInfo.XamlSystemBaseType
    {
        private readonly global::GALDELIX.VK_XamlTypeInfo.XamlTypeInfoProvider _provider;
        private readonly global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlMember> _members = new global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlMember>();

        public XamlUserType(global::GALDELIX.VK_XamlTypeInfo.XamlTypeInfoProvider provider, global::System.Type underlyingType)
            : base(underlyingType.FullName, underlyingType)
        {
            _provider = provider;
        }

        public override global::Windows.UI.Xaml.Markup.IXamlType BaseType { get { return _provider.GetXamlTypeByType(UnderlyingType.BaseType); } }

        public override global::Windows.UI.Xaml.Markup.IXamlMember ContentProperty
        {
            get
            {
                for (var type = UnderlyingType; type != null; type = type.BaseType)
                {
                    var attribute = (global::Windows.UI.Xaml.Markup.ContentPropertyAttribute)global::System.Attribute.GetCustomAttribute(type, typeof(global::Windows.UI.Xaml.Markup.ContentPropertyAttribute), false);
                    if (attribute != null)
                        return GetMember(attribute.Name);
                }
                return null;
            }
        }

        public override global::Windows.UI.Xaml.Markup.IXamlMember GetMember(string name)
        {
            lock (_members)
            {
                global::Windows.UI.Xaml.Markup.IXamlMember member;
                if (!_members.TryGetValue(name, out member))
                {
                    var property = UnderlyingType.GetProperty(name);
                    member = property == null ? null : new global::GALDELIX.VK_XamlTypeInfo.XamlMember(_provider, this, property);
                    _members[name] = member;
                }
                return member;
            }
        }

        public override bool IsArray { get { return UnderlyingType.IsArray; } }
        public override bool IsCollection { get { return typeof(global::System.Collections.IList).IsAssignableFrom(UnderlyingType); } }
        public override bool IsConstructible { get { return !UnderlyingType.IsAbstract && UnderlyingType.GetConstructor(global::System.Type.EmptyTypes) != null; } }
        public override bool IsDictionary { get { return typeof(global::System.Collections.IDictionary).IsAssignableFrom(UnderlyingType); } }
        public override bool IsMarkupExtension { get { return typeof(global::Windows.UI.Xaml.Markup.MarkupExtension).IsAssignableFrom(UnderlyingType); } }
        public override bool IsBindable { get { return global::System.Attribute.IsDefined(UnderlyingType, typeof(global::Windows.UI.Xaml.Data.BindableAttribute)); } }

        public override object ActivateInstance()
        {
            return global::System.Activator.CreateInstance(UnderlyingType);
        }

        public override void AddToMap(object instance, object key, object item)
        {
            ((global::System.Collections.IDictionary)instance)[key] = item;
        }

        public override void AddToVector(object instance, object item)
        {
            ((global::System.Collections.IList)instance).Add(item);
        }

        public override void RunInitializer()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(UnderlyingType.TypeHandle);
        }

        public override object CreateFromString(string input)
        {
            if (UnderlyingType.IsEnum)
                return global::System.Enum.Parse(UnderlyingType, input);
            return base.CreateFromString(input);
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class XamlMember : global::Windows.UI.Xaml.Markup.IXamlMember
    {
        private readonly global::GALDELIX.VK_XamlTypeInfo.XamlTypeInfoProvider _provider;
        private readonly global::Windows.UI.Xaml.Markup.IXamlType _targetType;
        private readonly global::System.Reflection.PropertyInfo _property;

        public XamlMember(global::GALDELIX.VK_XamlTypeInfo.XamlTypeInfoProvider provider, global::Windows.UI.Xaml.Markup.IXamlType targetType, global::System.Reflection.PropertyInfo property)
        {
            _provider = provider;
            _targetType = targetType;
            _property = property;
        }

        public string Name { get { return _property.Name; } }
        public global::Windows.UI.Xaml.Markup.IXamlType TargetType { get { return _targetType; } }
        public global::Windows.UI.Xaml.Markup.IXamlType Type { get { return _provider.GetXamlTypeByType(_property.PropertyType); } }
        public bool IsAttachable { get { return false; } }
        // A property backed by a static <Name>Property field is a dependency property.
        public bool IsDependencyProperty { get { return _property.DeclaringType.GetField(_property.Name + "Property") != null; } }
        public bool IsReadOnly { get { return !_property.CanWrite; } }

        public object GetValue(object instance)
        {
            return _property.GetValue(instance);
        }

        public void SetValue(object instance, object value)
        {
            _property.SetValue(instance, value);
        }
    }
}

#pragma warning restore 1591
