/*
 * Pools DockIconContainer objects built from one prefab. PreLoad fills the pool with inactive
 * icons under ParentObject. GetDockIcon hands out the first inactive icon, or creates and adds a
 * new active one. ReleaseDockIcon deactivates an icon and moves every child of a given parent back
 * under ParentObject.
 */
using UnityEngine;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Api.Common;


namespace Evmelio.DockV2 {

	/// <summary>
	/// DockV2PoolManager
	/// </summary>
	public class DockV2PoolManager : SingletonMonoBehaviour<DockV2PoolManager> {
        
		//================================================
		// パラメータ
		//================================================
		[SerializeField]
		private DockIconContainer UnitIconPrefab;
        [SerializeField]
        private GameObject ParentObject;

		/// <summary>
		/// An icon whose GameObject is inactive counts as free for GetDockIcon.
		/// </summary>
		protected List<DockIconContainer> _items = new List<DockIconContainer>();

		//================================================
		// パブリック関数
		//================================================
		public void PreLoad(int count , Unit[] units)
		{
			for (int i = 0; i < count; i++)
			{
				DockIconContainer _item = Instantiate<DockIconContainer>(UnitIconPrefab, this.transform.position, this.transform.rotation);
			     _item.transform.SetParent(ParentObject.transform);
				_item.gameObject.SetActive(false);
				DockIconContainer _template = _item.GetComponent<DockIconContainer>();
				_items.Add(_template);
			}
		}

		/// <summary>
		/// A reused icon is returned still inactive, so the caller must activate it. A newly made
		/// one is active and is parented to this transform rather than ParentObject.
		/// </summary>
		public DockIconContainer GetDockIcon(Unit unit) {
			for (int i = 0; i < _items.Count; i++)
			{
				DockIconContainer _item = _items[i];
				if (!_item.gameObject.activeSelf && !_item.Equals(unit))
				{
					return _item;
				}
			}
			{
				DockIconContainer _item = Instantiate<DockIconContainer>(UnitIconPrefab);
				_item.transform.SetParent(this.transform);
				_item.gameObject.SetActive(true);
				DockIconContainer _template = _item.GetComponent<DockIconContainer>();
				_items.Add(_template);
				return _template;
			}
		}

        /// <summary>
        /// Children are copied into a list first, because reparenting while enumerating
        /// parent.transform would change the set being enumerated.
        /// </summary>
        public void ReleaseDockIcon(DockIconContainer dc ,GameObject parent)
        {
			dc.gameObject.SetActive(false);
            int i = 0;
            List<Transform> children = new List<Transform>();
            foreach (Transform child in parent.transform)
            {
                children.Add(child);
            }
            foreach (Transform child in children)
            {
                child.transform.SetParent(ParentObject.transform);
                Debug.Log("Child[" + i + "]:" + child.name);
                i++;
            }
        }
	}
}
