// Stand-in: the data-services server and the native half's messages and label-image logger.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct LabelImageToDataServices { }
[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct BtXMLRequest { }
[StructLayout(LayoutKind.Sequential, Size = 132)] internal struct XMLResponseMessage { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SXmlString { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct SMsgTargetDataServices { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct SMsgTargetPage { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct SObject { }

namespace d.__l10
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct LabelImageToDataServicesWrapper { }
}
namespace Seagull.BtSystem
{
    public class XmlDataService
    {
        public XmlDataServiceSettings Settings => throw new System.NotImplementedException();
    }
    public class XmlDataServiceSettings
    {
        public bool SystemDbIsSetup => throw new System.NotImplementedException();
    }
}

internal unsafe partial class Module1
{
    internal static _GUID* ese(XMLReturnPrintDataSingleton* b) => throw new System.NotImplementedException();
    internal static void eru(SXmlString* b) => throw new System.NotImplementedException();
    internal static void AssignObject(SObject* b, SObject* source) => throw new System.NotImplementedException();
    internal static CRuntimeClass* GetBaseRuntimeClass() => throw new System.NotImplementedException();
}
