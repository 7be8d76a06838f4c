// Stand-in for the NCMB backend (NCMB namespace): a small working in-memory backend. It starts empty
// every run and reads no file or setting; only SaveAsync puts objects in it. Callbacks run at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NCMB
{
    public class NCMBException : Exception
    {
        public NCMBException(string message) : base(message) { }
    }

    public class NCMBObject
    {
        internal static readonly List<NCMBObject> s_Store = new List<NCMBObject>();
        internal readonly string m_ClassName;
        internal readonly Dictionary<string, object> m_Fields = new Dictionary<string, object>();

        public NCMBObject(string className) { m_ClassName = className; }

        public object this[string key]
        {
            get { return m_Fields.TryGetValue(key, out object value) ? value : null; }
            set { m_Fields[key] = value; }
        }

        /// <summary>Set by the first save, in UTC.</summary>
        public DateTime? CreateDate { get; private set; }

        public void SaveAsync(Action<NCMBException> callback)
        {
            if (!s_Store.Contains(this))
            {
                CreateDate = DateTime.UtcNow;
                s_Store.Add(this);
            }
            if (callback != null) callback(null);
        }
    }

    public class NCMBQuery<T> where T : NCMBObject
    {
        readonly string m_ClassName;
        readonly Dictionary<string, object> m_Equal = new Dictionary<string, object>();

        public NCMBQuery(string className) { m_ClassName = className; }

        public void WhereEqualTo(string key, object value) { m_Equal[key] = value; }

        public void FindAsync(Action<List<T>, NCMBException> callback)
        {
            List<T> found = NCMBObject.s_Store.OfType<T>()
                .Where(o => o.m_ClassName == m_ClassName && m_Equal.All(w => Equals(o[w.Key], w.Value)))
                .ToList();
            callback(found, null);
        }
    }
}
