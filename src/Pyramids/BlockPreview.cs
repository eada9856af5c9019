/*
 * Puts a given block sprite into a UI image and fires the OnChange trigger on this object's
 * Animator each time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Pyramids
{
    public class BlockPreview : MonoBehaviour
    {
        [SerializeField] Image blockImage;

        public void UpdateBlockImage(Sprite blockSprite)
        {
            blockImage.sprite = blockSprite;
            GetComponent<Animator>().SetTrigger("OnChange");
        }
    }
}
