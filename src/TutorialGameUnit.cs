/*
 * Tutorial unit with read-write locomotion and speed, and an induce marker that is shown or hidden
 * by switching its child widgets.
 */
using UnityEngine;
using FenvaTo;
using Evmelio.Api.Common;

public class TutorialGameUnit : FenvaTo.GameUnit {

    public GameObject m_induceMarkerObject;
    public int Locomotion {
        get { return m_locomotion; }
        set { m_locomotion = value; }
    }
    public int Speed {
        get { return m_speed; }
        set { m_speed = value; }
    }
    public void ShowInduceCell(Vector3 pos) {
        UIWidget[] childWidgets = m_induceMarkerObject.GetComponentsInChildren<UIWidget>();
        foreach(UIWidget childWidget in childWidgets) {
            childWidget.enabled = true;
        }
        // The marker is reparented to the unit's parent, so pos is a position in the unit's own
        // coordinate space. The marker is stretched 1.75 times on x and unrotated.
        m_induceMarkerObject.transform.parent = this.transform.parent;
        m_induceMarkerObject.transform.localScale = new Vector3(1.75f, 1f, 1f);
        m_induceMarkerObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        m_induceMarkerObject.transform.localPosition = pos;
    }
    /// <summary>
    /// Only disables the widgets; the marker keeps its parent and position until it is shown again.
    /// </summary>
    public void HideInduceCell() {
        UIWidget[] childWidgets = m_induceMarkerObject.GetComponentsInChildren<UIWidget>();
        foreach(UIWidget childWidget in childWidgets) {
            childWidget.enabled = false;
        }
    }
}
