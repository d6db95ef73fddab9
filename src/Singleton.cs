/*
 * Lazily finds one component of type T and keeps it. It first looks for an existing instance in
 * the scene. Next it looks for a child of MyGameManager's Root named after T with "Manager"
 * removed. Failing both, it adds T to a new GameObject that persists across scene loads.
 */
using System;
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Singleton;

    public static T Instance
    {
        get
        {
            // A destroyed Unity object also compares equal to null, so after destruction the
            // lookup runs again.
            if (m_Singleton == null)
            {
                m_Singleton = FindObjectOfType<T>();
                if (m_Singleton == null)
                {
                    string name = typeof(T).ToString();
                    // For example, WaterPumpGamePanelManager looks for a child named
                    // WaterPumpGamePanel.
                    name = name.Replace("Manager", string.Empty);
                    Transform m_panel = MyGameManager.Instance.Root.Find(name);
                    if (m_panel == null)
                    {
                        GameObject gameObject = new GameObject();
                        m_Singleton = gameObject.AddComponent<T>();
                        gameObject.name = "(singleton) " + typeof(T).ToString();
                        DontDestroyOnLoad(gameObject);
                    }
                    else
                    {
                        Debug.Log("-------------m_panel" + m_panel.name);
                        // If that child has no T component, the field stays null and the next
                        // access searches again.
                        m_Singleton = m_panel.GetComponent<T>();
                    }
                }
            }
            return m_Singleton;
        }
    }
}
