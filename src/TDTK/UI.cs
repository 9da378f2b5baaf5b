/*
 * Static UI helpers: a check whether a pointer is over UI, a raycast through all UI raycasters
 * that returns the frontmost element at a screen position, and a copy of a GameObject placed
 * beside its source with a local offset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace TDTK{
	public class UI{
	
		/// <summary>
		/// The default inputID of -1 refers to the mouse pointer.
		/// </summary>
		public static bool IsCursorOnUI(int inputID=-1){
			return EventSystem.current.IsPointerOverGameObject(inputID);
		}
		
		public static GameObject GetHoveredUIElement(Vector2 cursorPos){
            if (EventSystem.current == null) return null;
			
            List<UnityEngine.EventSystems.RaycastResult> raycastResultList = new List<UnityEngine.EventSystems.RaycastResult>();
            UnityEngine.EventSystems.PointerEventData eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            eventData.position = cursorPos;
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventData, raycastResultList);
            // RaycastAll sorts hits front to back, so index 0 is the topmost element.
            return raycastResultList.Count>0 ? raycastResultList[0].gameObject : null;
        }

        //clone any given object
        public static GameObject Clone(GameObject srcObj, string name="", Vector3 posOffset=new Vector3()){
			GameObject obj=GameObject.Instantiate(srcObj);
			obj.name = name==string.Empty ? srcObj.name : name;
			obj.transform.SetParent(srcObj.transform.parent);
			obj.transform.localPosition = srcObj.transform.localPosition+posOffset;
			obj.transform.localScale=Vector3.one;
			return obj;
		}
		

	}
}
