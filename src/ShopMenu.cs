/*
 * Character shop screen. On enable it shows the stored character, and the arrows cycle through
 * uiCharacter.length entries with wraparound while updating the "n/total" label. The buy or select
 * button is shown according to whether the record owns the shown character. Buying costs 100
 * coins, and select stores the choice and starts the game.
 */
using UnityEngine;

public class ShopMenu : MonoBehaviour {

    public UICharacterCamera uiCharacter;
    public UILabel textLabel;
    int currentIndex = 0;
    public GameObject buyButton;
    public GameObject selectButton;

    void OnEnable()
    {
        InitButton();
        UpdateButton();
    }

    public void LeftButton()
    {
        // Wraps from the first to the last entry; with 10 characters, left from 0 gives index 9
        // and the label "10/10".
        currentIndex--;
        if(currentIndex < 0)
        {
            currentIndex = uiCharacter.length - 1;
        }
        textLabel.text = (currentIndex + 1).ToString() + "/" + uiCharacter.length;
        uiCharacter.ShowCharacter(currentIndex);
        UpdateButton();
    }

    public void RightButton()
    {
        currentIndex++;
        if(currentIndex >= uiCharacter.length)
        {
            currentIndex = 0;
        }
        textLabel.text = (currentIndex + 1).ToString() + "/" + uiCharacter.length;
        uiCharacter.ShowCharacter(currentIndex);
        UpdateButton();
    }

    public void BuyCharacter()
    {
        // With fewer than 100 coins nothing happens. Otherwise the coins are spent, ownership is
        // saved before the buttons refresh, and the bought character becomes the selection.
        if(RecordManager.instance.coin >= 100)
        {
            RecordManager.instance.coin -= 100;
            RecordManager.instance.SaveCharacter(currentIndex);
            UpdateButton();
            RecordManager.instance.characterIndex = currentIndex;
        }
    }

    void InitButton()
    {
        currentIndex = RecordManager.instance.characterIndex;
        textLabel.text = (currentIndex + 1).ToString() + "/" + uiCharacter.length;
        uiCharacter.ShowCharacter(currentIndex);
    }

    void UpdateButton()
    {
        // Owned characters show select, and unowned ones show buy.
        if(RecordManager.instance.HaveCharacter(currentIndex))
        {
            buyButton.SetActive(false);
            selectButton.SetActive(true);
        }
        else
        {
            buyButton.SetActive(true);
            selectButton.SetActive(false);
        }
    }

    public void UpdateCharacter()
    {
        RecordManager.instance.characterIndex = currentIndex;
        GameManager.instance.PlayGame();
    }
}
