using UnityEngine;

using UnityEngine.UI;


public class LifeBar : MonoBehaviour
{

    public Image[] lifeImages;




    /// <summary>
    /// says after the Session_start(), enables life pictures
    /// </summary>
    public void ResetLives()
    {
        foreach (var image in lifeImages)
        {
            image.enabled = true;
        }
    }

    /// <summary>
    /// If a player looses a life, say here how many lifes he have.
    /// </summary>
    public void HideLife(int restLifes)
    {
        if (restLifes < 0)
            return;


        // Hides images from index restLifes upward. With 5 images and restLifes 2, indices 4, 3
        // and 2 are hidden and 0 and 1 stay shown. A value at or above Length hides none.
        for (int i = lifeImages.Length - 1; i >= restLifes; i--)
        {
            if (lifeImages[i] != null)
                lifeImages[i].enabled = false;
        }
    }

}
