// Stand-in: the data-services server (Seagull.BtSystem) and the native half's data-services
// pieces: the label-image logger, the XML request/response messages, SXmlString and the message
// target. The server records what it is sent; a test plays it through DataServicesServer.Current
// (null: the server cannot be reached).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>+4 the enable byte, +8 the print job's guid (_GUID), +24 the page number.</summary>
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct LabelImageToDataServices { }
/// <summary>+40 the from-command-line flag.</summary>
[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct BtXMLRequest { }
/// <summary>+128 the SXmlString* of the response's XML.</summary>
[StructLayout(LayoutKind.Sequential, Size = 132)] internal struct XMLResponseMessage { }
/// <summary>+0 a CString holding the XML.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SXmlString { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct SMsgTargetDataServices { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct SMsgTargetPage { }
/// <summary>+0 the vtable, +4..+31 the object's data.</summary>
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct SObject { }

namespace d.__l10
{
    /// <summary>+0 the LabelImageToDataServices*.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct LabelImageToDataServicesWrapper { }
}
namespace Seagull.BtSystem
{
    public class XmlDataService
    {
        public XmlDataServiceSettings Settings { get; } = new XmlDataServiceSettings();
    }
    public class XmlDataServiceSettings
    {
        public bool SystemDbIsSetup { get; set; }
    }

    /// <summary>The data-services server: its properties, and each request it gets as the
    /// request's name followed by its values.</summary>
    public class DataServicesServer
    {
        public static DataServicesServer Current;
        public XmlDataService Properties { get; } = new XmlDataService();
        public List<object[]> Received { get; } = new List<object[]>();

        public static DataServicesServer Connect()
        {
            return Current ?? throw new InvalidOperationException("the data-services server cannot be reached");
        }

        public void Send(string request, params object[] values)
        {
            object[] message = new object[values.Length + 1];
            message[0] = request;
            values.CopyTo(message, 1);
            Received.Add(message);
        }
    }
}

internal unsafe partial class Module1
{
    private static CRuntimeClass* s_objectClass;

    internal static _GUID* ReturnPrintDataGetPrintJobGuid(XMLReturnPrintDataSingleton* b) => (_GUID*)((byte*)b + 8);

    /// <summary>SXmlString's destructor.</summary>
    internal static void XmlStringDestruct(SXmlString* b) => StringDestruct((ATL.CStringT*)b);

    /// <summary>SObject::operator=: the data, not the vtable.</summary>
    internal static void AssignObject(SObject* b, SObject* source)
    {
        Buffer.MemoryCopy((byte*)source + 4, (byte*)b + 4, 28, 28);
    }

    /// <summary>SObject's CRuntimeClass: +4 the object size.</summary>
    internal static CRuntimeClass* GetBaseRuntimeClass()
    {
        if (s_objectClass == null)
        {
            s_objectClass = (CRuntimeClass*)@new(24u);
            *(int*)((byte*)s_objectClass + 4) = 32;
        }
        return s_objectClass;
    }
}
