using System;
using UnityEngine;

/** Shows one of its tab pages at a time and tells listeners when the tab changes. */
public class TabManager : MonoBehaviour
{
    public GameObject[] tabs;
    public int currentTab = 0;

    public event Action<int> switchTabEvent;

    /** The TabManager on obj or on the nearest of its parents, or null. */
    public static TabManager GetTabManager(GameObject obj)
    {
        while (obj != null)
        {
            TabManager tm = obj.GetComponent<TabManager>();
            if (tm != null)
            {
                return tm;
            }
            if (obj.transform.parent == null)
            {
                return null;
            }
            obj = obj.transform.parent.gameObject;
        }
        return null;
    }

    public void SwitchTab(int tab)
    {
        currentTab = tab;
        if (tabs != null)
        {
            for (int i = 0; i < tabs.Length; i++)
            {
                if (tabs[i] != null)
                {
                    tabs[i].SetActive(i == tab);
                }
            }
        }

        if (switchTabEvent != null)
        {
            switchTabEvent(tab);
        }
    }

    void Start()
    {
        SwitchTab(currentTab);
    }
}
