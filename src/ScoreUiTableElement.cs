/*
 * Shows one scoreboard row for the PhotonPlayer in Data, rereading its frag and death counts from
 * the player's custom properties every frame. The local player's row uses currentPlayerColor as
 * background and other rows use otherPlayersColor. The text takes the opposite color of the two.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreUiTableElement : MonoBehaviour
{
    public PhotonPlayer Data { get; set; }
    public Color currentPlayerColor;
    public Color otherPlayersColor;
    public Image rankImage;
    public Text rankText;
    public Text nicknameTextField;
    public Text fragScoreTextField;
    public Text deathScoreTextField;
    public Image rowBackground;



    private void Update()
    {
        if (Data != null)
        {
            int rank = GetScore("Player.Rank");
            fragScoreTextField.text = GetScore("Player.FragCount").ToString();
            deathScoreTextField.text = GetScore("Player.DeathCount").ToString();
            nicknameTextField.text = Data.name;

         
            // The background color is set every frame, so rows reused for a different player after
            // sorting recolor themselves.
            rowBackground.color = Data.isLocal ? currentPlayerColor : otherPlayersColor;

           
            float rankTextColorMod = 1.0f;
            Color rankTextColor = (Data.isLocal ? otherPlayersColor : currentPlayerColor) * rankTextColorMod;
            nicknameTextField.color = rankTextColor;
            fragScoreTextField.color = rankTextColor;
            deathScoreTextField.color = rankTextColor;
        }
    }

    /// <summary>
    /// A missing property reads as 0; a present one is unboxed as an int.
    /// </summary>
    private int GetScore(string propertyName)
    {
        ExitGames.Client.Photon.Hashtable hash = Data.customProperties;
        if (hash.ContainsKey(propertyName))
        {
            return (int)hash[propertyName];
        }
        return 0;
    }
}
