/*
 * Raises ActiveStateChanged only when the object's enabled state actually flips, tracked in
 * m_IsActive. Awake seeds m_IsActive from activeInHierarchy, so the OnEnable that follows Awake
 * raises no event.
 */
using System;
using UnityEngine;

public class ActiveStateNotifier : MonoBehaviour
{
    private bool m_IsActive;

    public Action<bool> ActiveStateChanged;

    private void Awake()
    {
        m_IsActive = gameObject.activeInHierarchy;
    }

    private void OnEnable()
    {
        if (!m_IsActive &&
            ActiveStateChanged != null)
        {
            m_IsActive = true;
            ActiveStateChanged(m_IsActive);
        }
    }

    private void OnDisable()
    {
        if (m_IsActive &&
            ActiveStateChanged != null)
        {
            m_IsActive = false;
            ActiveStateChanged(m_IsActive);
        }
    }
}
