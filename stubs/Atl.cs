// Stand-in: ATL/MFC strings (CStringW), the string table, registered window messages, and MFC's
// string arrays and lists. A string table entry reads "#id".
using System;
using System.Collections.Generic;

internal unsafe partial class Module1
{
    private static char* s_emptyString;

    /// <summary>A new zero-terminated UTF-16 block holding the characters.</summary>
    internal static char* NewStringBlock(char* src, int length)
    {
        char* s = (char*)malloc((uint)(length * 2 + 2));
        if (src != null)
        {
            Buffer.MemoryCopy(src, s, length * 2, length * 2);
        }
        return s;
    }

    internal static char* NewStringBlock(string text)
    {
        fixed (char* p = text)
        {
            return NewStringBlock(p, text.Length);
        }
    }

    /// <summary>CString::GetString: the characters, or an empty string.</summary>
    internal static char* SimpleStringGetString(ATL.CSimpleStringT* s)
    {
        char* p = (char*)*(int*)s;
        if (p != null)
        {
            return p;
        }
        if (s_emptyString == null)
        {
            s_emptyString = (char*)malloc(2);
        }
        return s_emptyString;
    }

    internal static int SimpleStringGetLength(ATL.CSimpleStringT* s) => lstrlenW((char*)*(int*)s);

    internal static void StringAssign(ATL.CStringT* s, char* text)
    {
        char* old = (char*)*(int*)s;
        *(int*)s = (int)NewStringBlock(text, lstrlenW(text));
        free(old);
    }

    internal static void StringAssign(ATL.CStringT* s, string text)
    {
        fixed (char* p = text)
        {
            StringAssign(s, p);
        }
    }

    internal static void StringAssign(ATL.CStringT* s, ATL.CStringT* text)
    {
        StringAssign(s, SimpleStringGetString((ATL.CSimpleStringT*)text));
    }

    internal static ATL.CStringT* StringConstruct(ATL.CStringT* s)
    {
        *(int*)s = 0;
        return s;
    }

    internal static ATL.CStringT* StringConstruct(ATL.CStringT* s, ATL.CStringT* source)
    {
        *(int*)s = 0;
        StringAssign(s, source);
        return s;
    }

    internal static void StringDestruct(ATL.CStringT* s)
    {
        free((void*)*(int*)s);
        *(int*)s = 0;
    }

    internal static void SimpleStringEmpty(ATL.CSimpleStringT* s)
    {
        StringDestruct((ATL.CStringT*)s);
    }

    internal static bool SimpleStringIsEmpty(ATL.CSimpleStringT* s) => SimpleStringGetLength(s) == 0;

    /// <summary>CString::Compare: ordinal, negative, zero or positive.</summary>
    internal static int StringCompare(ATL.CStringT* s, char* text) => string.CompareOrdinal(new string(SimpleStringGetString((ATL.CSimpleStringT*)s)), new string(text));

    /// <summary>The string table is not in the source: a string reads "#id".</summary>
    internal static ATL.CStringT* GetString(uint id)
    {
        ATL.CStringT* s = (ATL.CStringT*)malloc(4);
        StringAssign(s, "#" + id);
        return s;
    }

    /// <summary>CString::LoadString.</summary>
    internal static int StringLoadString(ATL.CStringT* s, uint id)
    {
        // Always reports success, whatever the id; CString::LoadString returns zero when the
        // string table has no such entry.
        StringAssign(s, "#" + id);
        return 1;
    }

    // The native string constants, declared without text.
    internal static char* blm;
    internal static char* bnt;
    internal static char* bps;
    internal static char* bqf;
    internal static char* bvi;
    internal static char* bvz;
    internal static char* Msg_1Name;
    internal static char* Msg_2Name;
    internal static char* csr;
    internal static uint bim;
    internal static uint bma;
    internal static uint boi;
    internal static uint bpv;
    internal static uint brr;
    internal static uint bvn;
    internal static uint Msg_1;
    internal static uint Msg_2;

    private static readonly Dictionary<string, uint> s_windowMessages = new Dictionary<string, uint>();

    /// <summary>Ids from 0xC000 up, one per distinct name; 0 for a null name.</summary>
    internal static uint RegisterWindowMessageW(char* name)
    {
        if (name == null)
        {
            return 0;
        }
        string key = new string(name);
        lock (s_windowMessages)
        {
            if (!s_windowMessages.TryGetValue(key, out uint id))
            {
                // Ids run upward from 0xC000 in order of first use within this process and are not
                // capped, whereas Windows hands out registered messages only in 0xC000 through
                // 0xFFFF and gives the same id to the same name in every process.
                id = 0xC000u + (uint)s_windowMessages.Count;
                s_windowMessages[key] = id;
            }
            return id;
        }
    }

    /// <summary>CStringArray::SetAtGrow: +4 the CString slots, +8 the count, +12 the capacity.</summary>
    internal static void StringArraySetAtGrow(CStringArray* b, int index, ATL.CStringT* newElement)
    {
        byte* a = (byte*)b;
        if (index >= *(int*)(a + 12))
        {
            int capacity = Math.Max(index + 1, *(int*)(a + 12) * 2);
            int* grown = (int*)malloc((uint)(capacity * 4));
            int* old = (int*)*(int*)(a + 4);
            for (int i = 0; i < *(int*)(a + 8); i++)
            {
                grown[i] = old[i];
            }
            free(old);
            *(int*)(a + 4) = (int)grown;
            *(int*)(a + 12) = capacity;
        }
        ATL.CStringT* slot = (ATL.CStringT*)(*(int*)(a + 4) + index * 4);
        StringAssign(slot, newElement);
        if (index >= *(int*)(a + 8))
        {
            *(int*)(a + 8) = index + 1;
        }
    }

    /// <summary>CStringArray::RemoveAt; a negative count removes everything from index on.</summary>
    internal static void StringArrayRemoveAt(CStringArray* b, int index, int count)
    {
        byte* a = (byte*)b;
        int size = *(int*)(a + 8);
        // A count running past the end, or a negative one, is cut back to the tail here, whereas
        // MFC's CStringArray::RemoveAt throws an invalid-argument exception for an index or count
        // out of range.
        if (count < 0 || index + count > size)
        {
            count = size - index;
        }
        int* slots = (int*)*(int*)(a + 4);
        for (int i = index; i < index + count; i++)
        {
            StringDestruct((ATL.CStringT*)(slots + i));
        }
        for (int i = index + count; i < size; i++)
        {
            slots[i - count] = slots[i];
            slots[i] = 0;
        }
        *(int*)(a + 8) = size - count;
    }

    /// <summary>CObList::RemoveAll: +4 head, +8 tail, +12 count; a node is next, prev, data.</summary>
    internal static void ObListRemoveAll(CObList* b)
    {
        PtrListRemoveAll((CPtrList*)b);
    }

    internal static void PtrListRemoveAll(CPtrList* b)
    {
        byte* list = (byte*)b;
        byte* node = (byte*)*(int*)(list + 4);
        while (node != null)
        {
            byte* next = (byte*)*(int*)node;
            free(node);
            node = next;
        }
        *(int*)(list + 4) = 0;
        *(int*)(list + 8) = 0;
        *(int*)(list + 12) = 0;
    }
}
