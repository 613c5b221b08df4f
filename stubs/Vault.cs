// Stand-in for the vault host's session, metadata and object store: a small in-memory vault loaded
// from a plain data file. Each line of the file is one of:
//   session <name> <language>
//   config <key>=<value>
//   class <id> <superclass id> <table name>
//   attribute <name> <type> <size> [ref=<class id>] [primary] [display]   (belongs to the last class)
//   object <class id> <object id>
//   <ATTRIBUTE NAME>=<value>                  (a value of the last object)
//   children <class id>:<object id> ...       (the last object's children, in order)
//   latest <class id>:<object id>             (the last object's latest revision; itself if absent)
// A class has its superclass's attributes and its own. Type 10 is a reference: its value is the id
// of an object of the referenced class. Lines that start with # are comments.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using SmarTeam.Std.Interop.SmarTeam.SmApplic;
using SmarTeam.Std.Interop.SmarTeam.SmRecList;

namespace SmarTeam.Std.Interop.SmarTeam.SmApplic
{
    public class SmStrings : Collection<string>
    {
    }
}

namespace VaultHost
{
    public class VaultSession : ISmSession, ISmConfig, ISmMetaInfo, ISmObjectStore
    {
        internal const string GUIServicesName = "SmGUISrv.SmGUIServices";

        private readonly Dictionary<string, string> _Config = new Dictionary<string, string>();
        private readonly Dictionary<short, VaultClass> _Classes = new Dictionary<short, VaultClass>();
        private readonly Dictionary<string, VaultEntry> _Objects = new Dictionary<string, VaultEntry>();
        private readonly Dictionary<string, object> _Services = new Dictionary<string, object>();

        public string Name { get; private set; }
        public string DefaultLanguage { get; private set; }

        public static VaultSession Load(string iPath)
        {
            VaultSession vault = new VaultSession();
            VaultClass lastClass = null;
            VaultEntry lastObject = null;
            foreach (string line in File.ReadAllLines(iPath))
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                    continue;
                int equalSign = line.IndexOf('=');
                switch (words[0])
                {
                    case "session":
                        vault.Name = words[1];
                        vault.DefaultLanguage = words[2];
                        break;
                    case "config":
                        vault._Config[line.Substring(7, equalSign - 7)] = line.Substring(equalSign + 1);
                        break;
                    case "class":
                        lastClass = new VaultClass(vault, short.Parse(words[1]), short.Parse(words[2]), words[3]);
                        vault._Classes[lastClass.Id] = lastClass;
                        break;
                    case "attribute":
                        lastClass.OwnAttributes.Add(new VaultAttribute(words));
                        break;
                    case "object":
                        lastObject = new VaultEntry { Key = words[1] + ":" + words[2] };
                        vault._Objects[lastObject.Key] = lastObject;
                        break;
                    case "children":
                        lastObject.Children.AddRange(words.Skip(1));
                        break;
                    case "latest":
                        lastObject.Latest = words[1];
                        break;
                    default:
                        lastObject.Values[line.Substring(0, equalSign).Trim()] = line.Substring(equalSign + 1);
                        break;
                }
            }
            vault._Services[GUIServicesName] = new GUIServices(vault.DefaultLanguage);
            return vault;
        }

        /// <summary>Puts another object in place of a service, as a test does for the GUI services.</summary>
        public void RegisterService(string iServiceName, object iService)
        {
            _Services[iServiceName] = iService;
        }

        public object GetService(string iServiceName)
        {
            object service;
            _Services.TryGetValue(iServiceName, out service);
            return service;
        }

        public SmStrings NewSmStrings() { return new SmStrings(); }
        public ISmVariantList NewVariantList() { return new VariantList(); }
        public ISmMetaInfo MetaInfo { get { return this; } }
        public ISmConfig Config { get { return this; } }
        public ISmObjectStore ObjectStore { get { return this; } }

        public string get_Value(string iKey)
        {
            string value;
            _Config.TryGetValue(iKey, out value);
            return value;
        }

        public ISmClass get_SmClass(short iClassId)
        {
            VaultClass smClass;
            _Classes.TryGetValue(iClassId, out smClass);
            return smClass;
        }

        public ISmObject RetrieveObject(short iClassId, int iObjectId)
        {
            return Open(iClassId + ":" + iObjectId);
        }

        public ISmClassReferenceObject GetSmClassReferenceObject(short iClassId, int iObjectId, short iRecordId)
        {
            return Open(iClassId + ":" + iObjectId);
        }

        public ISmObject NewObject(short iClassId)
        {
            return new VaultObject(this, iClassId, 0);
        }

        public ISmQueryDefinition NewQueryDefinition() { return new VaultQuery(); }

        internal VaultEntry Entry(short iClassId, int iObjectId)
        {
            return _Objects[iClassId + ":" + iObjectId];
        }

        /// <summary>Returns the object stored under "class:id" with all its values retrieved.</summary>
        internal VaultObject Open(string iKey)
        {
            VaultObject smObject = Create(iKey);
            smObject.Retrieve();
            return smObject;
        }

        /// <summary>Returns the object stored under "class:id" with no values retrieved.</summary>
        internal VaultObject Create(string iKey)
        {
            string[] parts = iKey.Split(':');
            return new VaultObject(this, short.Parse(parts[0]), int.Parse(parts[1]));
        }
    }

    internal class VaultEntry
    {
        public string Key;
        public string Latest;
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public readonly List<string> Children = new List<string>();
    }

    internal class VaultClass : ISmClass
    {
        private readonly VaultSession _Vault;
        public readonly short Id;
        public readonly List<VaultAttribute> OwnAttributes = new List<VaultAttribute>();

        public VaultClass(VaultSession iVault, short iId, short iSuperClassId, string iTableName)
        {
            _Vault = iVault;
            Id = iId;
            SuperClassId = iSuperClassId;
            TableName = iTableName;
        }

        public short SuperClassId { get; private set; }
        public string TableName { get; private set; }

        public AttributeList Attributes
        {
            get
            {
                AttributeList attributes = new AttributeList();
                VaultClass superClass = (VaultClass)_Vault.get_SmClass(SuperClassId);
                if (superClass != null)
                    attributes.AddRange(superClass.Attributes);
                attributes.AddRange(OwnAttributes);
                return attributes;
            }
        }

        public ISmClassAttributes DefaultDisplayAttributes { get { return Select(a => a.IsDisplay); } }
        public ISmClassAttributes PrimaryIdentifier { get { return Select(a => a.IsPrimary); } }

        private AttributeList Select(Func<VaultAttribute, bool> iFilter)
        {
            AttributeList attributes = new AttributeList();
            attributes.AddRange(Attributes.Cast<VaultAttribute>().Where(iFilter));
            return attributes;
        }

        public bool IsA(int iClassId)
        {
            VaultClass superClass = (VaultClass)_Vault.get_SmClass(SuperClassId);
            return Id == iClassId || (superClass != null && superClass.IsA(iClassId));
        }
    }

    internal class VaultAttribute : ISmClassAttribute
    {
        public VaultAttribute(string[] iWords)
        {
            Name = iWords[1];
            AttributeType = short.Parse(iWords[2]);
            Size = short.Parse(iWords[3]);
            foreach (string word in iWords.Skip(4))
            {
                if (word.StartsWith("ref="))
                    ReferencedClassId = short.Parse(word.Substring(4));
                IsPrimary |= word == "primary";
                IsDisplay |= word == "display";
            }
        }

        public string Name { get; private set; }
        public short Size { get; private set; }
        public short AttributeType { get; private set; }
        public short ReferencedClassId { get; private set; }
        public bool IsPrimary { get; private set; }
        public bool IsDisplay { get; private set; }

        // The vault data carries no projections.
        public ISmProjection ReferencedProjection { get { return null; } }
    }

    internal class AttributeList : List<ISmClassAttribute>, ISmClassAttributes
    {
        public ISmClassAttribute ItemByIndex(int iIndex) { return this[iIndex]; }
        public ISmClassAttribute ItemByName(string iName) { return this.FirstOrDefault(a => a.Name == iName); }
    }

    internal class ObjectList : List<ISmObject>, ISmObjects
    {
    }

    internal class VariantList : Dictionary<string, object>, ISmVariantList
    {
        public void set_Value(string iKey, object iValue) { this[iKey] = iValue; }
    }

    internal class VaultQuery : ISmQueryDefinition, ISmQueryRoles, ISmQuerySelect
    {
        public readonly List<int> RoleClassIds = new List<int>();
        public readonly List<string> SelectedNames = new List<string>();

        public ISmQueryRoles Roles { get { return this; } }
        public ISmQuerySelect Select { get { return this; } }
        /// <summary>
        /// Only the class id is kept and the role name is dropped, and the Select overload below
        /// likewise keeps only the attribute name, ignoring role and distinct; in the host's query
        /// the role ties each selected attribute to its role class.
        /// </summary>
        public void Add(int iClassId, string iRole) { RoleClassIds.Add(iClassId); }
        public void Add(string iAttributeName, string iRole, bool iDistinct) { SelectedNames.Add(iAttributeName); }
    }

    /// <summary>
    /// An object as the host hands it out: it holds only the values that were retrieved into it.
    /// Retrieve loads all of them, RetrieveAttributes only those named by AddAttributes.
    /// </summary>
    internal class VaultObject : ISmObject, ISmRecord, ISmClassReferenceObject
    {
        private readonly VaultSession _Vault;
        private readonly Dictionary<string, string> _Data = new Dictionary<string, string>();
        private readonly List<string> _Requested = new List<string>();

        public VaultObject(VaultSession iVault, short iClassId, int iObjectId)
        {
            _Vault = iVault;
            ClassId = iClassId;
            ObjectId = iObjectId;
        }

        public int ObjectId { get; set; }
        public short ClassId { get; private set; }
        public int Id { get { return ObjectId; } }
        public ISmRecord Data { get { return this; } }
        public ISmClass SmClass { get { return _Vault.get_SmClass(ClassId); } }
        public ISmClassAttributes Attributes { get { return ((VaultClass)SmClass).Attributes; } }

        public ISmObject Clone()
        {
            VaultObject clone = new VaultObject(_Vault, ClassId, ObjectId);
            foreach (KeyValuePair<string, string> value in _Data)
                clone._Data[value.Key] = value.Value;
            clone._Requested.AddRange(_Requested);
            return clone;
        }

        public void Retrieve()
        {
            foreach (KeyValuePair<string, string> value in _Vault.Entry(ClassId, ObjectId).Values)
                _Data[value.Key] = value.Value;
        }

        public void AddAttributes(string iNames)
        {
            _Requested.AddRange(iNames.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public void RetrieveAttributes()
        {
            Dictionary<string, string> values = _Vault.Entry(ClassId, ObjectId).Values;
            foreach (string name in _Requested)
                if (values.ContainsKey(name))
                    _Data[name] = values[name];
        }

        public string get_ValueAsString(string iName)
        {
            string value;
            _Data.TryGetValue(iName, out value);
            return value;
        }

        public int get_ValueAsInteger(string iName)
        {
            string value = get_ValueAsString(iName);
            return value == null ? 0 : int.Parse(value);
        }

        public ISmObject RetrieveLastRevisionObject(RevisionFilterEnum iFilter)
        {
            // The filter argument is ignored: the stub returns the one latest revision named in
            // the data file, or the object itself when none is named, where the host's call picks
            // the last revision that passes the given filter.
            return _Vault.Open(_Vault.Entry(ClassId, ObjectId).Latest ?? ClassId + ":" + ObjectId);
        }

        /// <summary>The children whose class is one of the query's role classes or below one, with
        /// only the query's selected attributes retrieved.</summary>
        public ISmObjects RetrieveChildren(ISmQueryDefinition iQuery)
        {
            VaultQuery query = (VaultQuery)iQuery;
            ObjectList children = new ObjectList();
            foreach (string key in _Vault.Entry(ClassId, ObjectId).Children)
            {
                VaultObject child = _Vault.Create(key);
                if (!query.RoleClassIds.Any(((VaultClass)child.SmClass).IsA))
                    continue;
                child._Requested.AddRange(query.SelectedNames);
                child.RetrieveAttributes();
                children.Add(child);
            }
            return children;
        }

        /// <summary>Renders the object by its class's default display attributes: all of them
        /// joined by spaces, or only the first one when iAllDisplayAttributes is false.</summary>
        public string GetDisplayValue(bool iAllDisplayAttributes)
        {
            ISmClassAttributes display = SmClass.DefaultDisplayAttributes;
            List<string> values = new List<string>();
            for (int i = 0; i < (iAllDisplayAttributes ? display.Count : Math.Min(1, display.Count)); i++)
                values.Add(get_ValueAsString(display.ItemByIndex(i).Name));
            return string.Join(" ", values);
        }
    }
}
