/*
 * Serializable container holding two string settings, with no behavior.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Marks the class so Unity can serialize its public fields.
/// </summary>
[Serializable]
class InitData
{
    public string ads;
    public string defaultTheme;
}
