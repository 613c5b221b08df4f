// Stand-in for the vault host's interop types: the interfaces and enums that the plug-in calls,
// with those members only. Vault.cs and GUIServices.cs implement them over an in-memory vault.
namespace SmarTeam.Std.Interop.SmarTeam.SmApplic
{
    /// <summary>
    /// Has no members in this stub, unlike the host's enum, which names the revision filters a
    /// caller can choose from.
    /// </summary>
    public enum RevisionFilterEnum { }

    public enum ISM_MESSAGE_DEGREE { ISM_MESSAGE_DEGREE_ERROR = 1 }

    public interface ISmSession
    {
        string DefaultLanguage { get; }
        SmStrings NewSmStrings();
        object GetService(string iServiceName);
        ISmVariantList NewVariantList();
        ISmMetaInfo MetaInfo { get; }
        ISmConfig Config { get; }
        ISmObjectStore ObjectStore { get; }
    }

    public interface ISmConfig
    {
        string get_Value(string iKey);
    }

    public interface ISmVariantList
    {
        void set_Value(string iKey, object iValue);
    }

    public interface ISmObjectStore
    {
        ISmObject RetrieveObject(short iClassId, int iObjectId);
        ISmClassReferenceObject GetSmClassReferenceObject(short iClassId, int iObjectId, short iRecordId);
        ISmObject NewObject(short iClassId);
        ISmQueryDefinition NewQueryDefinition();
    }

    public interface ISmObject
    {
        int ObjectId { get; set; }
        short ClassId { get; }
        ISmObject Clone();
        void Retrieve();
        void AddAttributes(string iNames);
        void RetrieveAttributes();
        SmRecList.ISmRecord Data { get; }
        ISmClassAttributes Attributes { get; }
        ISmClass SmClass { get; }
        ISmObject RetrieveLastRevisionObject(RevisionFilterEnum iFilter);
        ISmObjects RetrieveChildren(ISmQueryDefinition iQuery);
    }

    public interface ISmObjects
    {
        int Count { get; }
        ISmObject this[int iIndex] { get; }
    }

    public interface ISmMetaInfo
    {
        ISmClass get_SmClass(short iClassId);
    }

    public interface ISmClass
    {
        short SuperClassId { get; }
        string TableName { get; }
        ISmClassAttributes DefaultDisplayAttributes { get; }
        ISmClassAttributes PrimaryIdentifier { get; }
    }

    public interface ISmClassAttributes
    {
        int Count { get; }
        ISmClassAttribute ItemByIndex(int iIndex);
        ISmClassAttribute ItemByName(string iName);
    }

    public interface ISmClassAttribute
    {
        string Name { get; }
        short Size { get; }
        short AttributeType { get; }
        short ReferencedClassId { get; }
        ISmProjection ReferencedProjection { get; }
    }

    public interface ISmProjection
    {
        short Id { get; }
    }

    public interface ISmClassReferenceObject
    {
        int Id { get; }
        string GetDisplayValue(bool iAllDisplayAttributes);
    }

    public interface ISmQueryDefinition
    {
        ISmQueryRoles Roles { get; }
        ISmQuerySelect Select { get; }
    }

    public interface ISmQueryRoles
    {
        void Add(int iClassId, string iRole);
    }

    public interface ISmQuerySelect
    {
        void Add(string iAttributeName, string iRole, bool iDistinct);
    }
}

namespace SmarTeam.Std.Interop.SmarTeam.SmRecList
{
    public interface ISmRecord
    {
        string get_ValueAsString(string iName);
        int get_ValueAsInteger(string iName);
    }
}

namespace SmarTeam.Std.Interop.SmarTeam.SmarTeam
{
    // The host hands these in through the running-object table; nothing here implements them.
    public interface ISmApplication
    {
        ISmEngine Engine { get; }
    }

    public interface ISmEngine
    {
        void AuthorizeAccess(string iAccessKey);
        SmApplic.ISmSession FindSession(string iSessionName);
    }
}

namespace SmarTeam.Std.Interop.SmarTeam.SmGUISrv
{
    public enum SMGUI_ACTION_BUTTON { SMGUI_ACTION_OK = 1, SMGUI_ACTION_CANCEL = 2, SMGUI_ACTION_YES = 4, SMGUI_ACTION_NO = 5 }

    public interface ISmGUIServices
    {
        ISmGUIStore GUIStore { get; }
    }

    public interface ISmGUIStore
    {
        SMGUI_ACTION_BUTTON DisplayMessage(int iLoadView, int iMsgCode, int iDegree, int iParent,
                                           SmApplic.ISmVariantList iButtons, SmApplic.SmStrings iParams);
    }
}
