using System;
using System.Reflection;

namespace DMCGlobalsFunction.MyHelpers
{
    /// <summary>
    /// Fills static delegate fields at run time from metadata tokens instead of direct method
    /// references.
    /// </summary>
    class DelegateBinder
    {
        private const int TypeDefTokenBase = 0x02000000;
        private const int MethodDefTokenBase = 0x06000000;

        internal delegate void ObjectHandler(object o);
        internal static Module ManifestModule;
        static DelegateBinder()
        {
            ManifestModule = typeof(DelegateBinder).Assembly.ManifestModule;
        }
        internal static void BindDelegates(int typemdt)
        {
            // typemdt is a row index; adding the TypeDef table base gives the type's metadata
            // token.
            var type = ManifestModule.ResolveType(TypeDefTokenBase + typemdt);
            foreach (var fieldInfo in type.GetFields())
            {
                // Each field's row number (its token without the Field table base) plus the
                // MethodDef base selects the method bound to it, so field and method order must
                // match one to one. The delegate takes the field's own type.
                var methodInfo = (MethodInfo)ManifestModule
                    .ResolveMethod((fieldInfo.MetadataToken & 0x00FFFFFF) + MethodDefTokenBase);
                fieldInfo.SetValue(null, Delegate.CreateDelegate(fieldInfo.FieldType, methodInfo));
            }
        }
    }
}
