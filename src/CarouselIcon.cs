/*
 * Indicator icon, white when its banner is centered and gray otherwise.
 */
using UnityEngine;

public class CarouselIcon : MonoBehaviour
{
    [SerializeField]
    UISprite _baseSprite;

    public void SetActive(bool isActive)
    {
        if (isActive)
        {
            _baseSprite.color = Color.white;
        }
        else
        {
            _baseSprite.color = Color.gray;
        }
    }
}
