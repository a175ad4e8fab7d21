/*
 * Shows and hides the editor panel with the N key, using the CanvasGroup's blocksRaycasts flag as
 * the open state and keeping the cursor visible while the panel is open.
 */
using BepInEx;
using BepInEx.Bootstrap;
using UnityEngine;

namespace Clothes_Editor
{
    internal class ClothesEditorBehaviour : MonoBehaviour
    {
        public void Update()
        {
            var canvasGroup = gameObject.GetComponent<CanvasGroup>();
            // Reasserted every frame, so the cursor stays shown for as long as the panel is open.
            if (canvasGroup.blocksRaycasts)
            {
                Cursor.visible = true;
            }
            if (Input.GetKeyDown(KeyCode.N))
            {
                if (canvasGroup.blocksRaycasts)
                {
                    canvasGroup.alpha = 0;
                    canvasGroup.blocksRaycasts = false;
                    Cursor.visible = false;
                }
                else
                {
                    canvasGroup.blocksRaycasts = true;
                    canvasGroup.alpha = 1;
                    this.gameObject.SetActive(true);
                    Cursor.visible = true;
                }
            }
        }
    }
}
