using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {

        //INSPECTOR PARAMETERS
        public float xSens;
        public float ySens;

        private Collider currentCollider;

        //Run whether there is a collider or not - for raycasting
        private void Update()
        {
            // transform to mouse position; 
            Vector3 tempVector;
            // Mouse pixels are scaled by the sensitivities, and y is then shifted down by one
            // unit. z is kept so the cursor stays on its current depth plane.
            tempVector.x = Input.mousePosition.x * xSens;
            tempVector.y = Input.mousePosition.y * ySens - 1f;
            tempVector.z = transform.position.z;
            transform.position = tempVector;

            //Update the VR Raycast Input
            VRInputModule.cursorPosition = transform.position;

            //Handle input for GameObject Collider
            if ((Input.GetMouseButtonDown(0) && currentCollider))
            {
                // A click submits only while the cursor is inside a trigger collider.
                VRInputModule.PointerSubmit(currentCollider.gameObject);
            }
        }

        //Enter Trigger
        private void OnTriggerEnter(Collider other)
        {
            VRInputModule.PointerEnter(other.gameObject);
            currentCollider = other;
        }

        //Exiting Trigger
        private void OnTriggerExit(Collider other)
        {
            VRInputModule.PointerExit(other.gameObject);
            // Only the last entered collider is tracked, and any exit clears it.
            currentCollider = null;
        }
    }
}
