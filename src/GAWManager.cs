using UnityEngine;
using FenvaTo;

/// <summary>
/// The prime manager for our GAW project.
/// </summary>
public class GAWManager : MonoBehaviour
{
    #region MONO
    #endregion MONO
}
