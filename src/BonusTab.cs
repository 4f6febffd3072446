/*
 * Grants a reward from the main menu after starting an ad. FreeSkills and FreeMoney both go
 * through ShowAds, which looks up the scene's AdsBehaviour and, when a campaign is ready, shows an
 * ad. It then adds either one skill point or 100 money and reports the reward in a localized
 * message box. If no campaign is ready, a warning box is shown instead; if no AdsBehaviour exists,
 * only an error is logged.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using I2.Loc;

public class BonusTab : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    
    }
    
    // Update is called once per frame
    void Update()
    {
    
    }

    public void FreeSkills()
    {
        ShowAds(true);
    }

    public void FreeMoney()
    {
        ShowAds(false);
    }

    public void ShowAds(bool skills = true)
    {
        AdsBehaviour ads = GameObject.FindObjectOfType<AdsBehaviour>();
        if (ads!=null)
        { 
            if (ads.AnyCampingIsReady())
            {
                // The reward below is applied in this same call, right after ShowAds returns.
                ads.ShowAds(true, true);

                if (skills)
                {
                    SkillSystemPointsCollector skillPointsCollector = GameObject.FindObjectOfType<SkillSystemPointsCollector>();
                    if (skillPointsCollector!=null)
                    {
                        // Without a SkillSystemPointsCollector in the scene, no point is added,
                        // but the message box below is still shown.
                        skillPointsCollector.SkillPoints++;
                    }
                    
                    GameObject.FindObjectOfType<MainMenuUiMessageBox>().ShowMessageBox(ScriptLocalization.Get("Warning"), ScriptLocalization.Get("YouGotSkillPoint") + ": <b><color=yellow>" + 1 + "</color></b>");
                    
                }
                else
                {
                    int money = 100;
                    // Goes through the Money setter, which saves the new total and refreshes every
                    // MoneyLabel.
                    Money.MoneyValue = Money.MoneyValue + money;
                 
                    GameObject.FindObjectOfType<MainMenuUiMessageBox>().ShowMessageBox(ScriptLocalization.Get("Warning"), ScriptLocalization.Get("YouGotMoney") + ": <b><color=green>" + money + "</color></b>");
                }

                
             
            }
            else
            {
                Debug.LogError("Not ready campings..");
                GameObject.FindObjectOfType<MainMenuUiMessageBox>()
                    .ShowMessageBox(ScriptLocalization.Get("Warning"), ScriptLocalization.Get("CampingIsNotReady"));
                
            }
            
        }
        else
        {
            Debug.LogError("No ads");
        }
    }
}
