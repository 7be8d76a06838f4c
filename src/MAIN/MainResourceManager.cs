/*
 * Loads a prefab from Resources by path, makes one copy of it and returns component T from that
 * copy. A missing prefab is logged and gives null, and nothing is created.
 */
using UnityEngine;

namespace MAIN
{
    /// <summary>
    /// プレハブからコンポーネントを作る
    /// </summary>
    public class MainResourceManager : Singleton<MainResourceManager>
    {
        /// <summary>
        /// Resources の path のプレハブを複製して、そのコンポーネント T を返す
        /// </summary>
        public T CreateComponent<T>(string path) where T : Component
        {
            UnityEngine.Object prefab = Resources.Load(path);
            if (prefab == null)
            {
                Debug.Log("プレハブがありません : " + path);
                return null;
            }
            GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
            // GetComponent looks only at the copy's root object and gives null if T is not there.
            return obj.GetComponent<T>();
        }
    }
}
