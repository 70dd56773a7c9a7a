/*
 * Offers a paid doubling on the results screen. Outside tutorial levels, a 2x sprite fades in
 * after two seconds, and Button_Pressed handles the popup buttons. Popups are opened and closed by
 * shifting them 100 units along x. Confirming with enough CajunCoins spends 10 of them, credits
 * SwampBucks, shows doubled gator profits and experience on m_Results and starts its experience
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Results_2xPopup : MonoBehaviour {
  public tk2dSprite m_2xSprite;
  public Transform Purchase_Popup;
  public Transform NotEnough_Popup;
  public ConfigureCharacter_Results m_Results;
  private int Required_CajunCoins = 10;
  private bool POPUP = false;
  IEnumerator Start(){
    if(PlayerInfo.CurrentPlayLevel.StartsWith("Tutorial")){
      Destroy(this.gameObject);
      yield break;
    }
    yield return new WaitForSeconds(2.0f);
    float alpha = 0.0f;
    while(alpha < 1.0f){
      m_2xSprite.color = new Color(m_2xSprite.color.r,m_2xSprite.color.g,m_2xSprite.color.b,alpha);
      // At 0.5 per second, the sprite reaches full opacity after about two seconds.
      alpha += 0.5f*Time.deltaTime;
      yield return null;
    }
  }
  public void Button_Pressed(string button_name){
    if(button_name == "2x"){
      if(!POPUP){
        POPUP = true;
        Purchase_Popup.Translate(new Vector3(100.0f,0.0f,0.0f));
      }
      return;
    }else if(button_name == "yes"){
      // With too few coins, the purchase popup is swapped for the not-enough popup and nothing is
      // spent.
      if(PlayerInfo.CajunCoins < Required_CajunCoins){
        NotEnough_Popup.Translate(new Vector3(100.0f,0.0f,0.0f));
        Purchase_Popup.Translate(new Vector3(-100.0f,0.0f,0.0f));
        return;
      }else{
        //seperate gator profits
        string new_text = PlayerInfo.GatorProfits == 0 ? "0" : string.Empty;
        int new_value = PlayerInfo.GatorProfits*2;
        int digit;
        int count = 1;
        while(new_value > 0){
          if(new_value > 9){
            digit = new_value - (new_value/10)*10;
            new_text = digit.ToString() + new_text;
            new_value-=digit;
            new_value/=10;
            if(count == 3){
              if(new_value > 0) new_text = ","+new_text;
              count = 1;
            }
            else count++;
          }else{
            new_text = new_value.ToString() + new_text;
            new_value = 0;
          }
        }        
        PlayerInfo.SwampBucks += PlayerInfo.GatorProfits;
        DATA.SET("SwampBucks",PlayerInfo.SwampBucks);
        m_Results.GatorProfits_Text.Setup("$"+new_text);
        // If the current level is missing from ExperienceTable, the experience shown is "0".
        if(!PlayerInfo.ExperienceTable.ContainsKey(PlayerInfo.Level)){
          m_Results.SwamperExperience_Text.Setup("0");
        }else{
          m_Results.SwamperExperience_Text.Setup((PlayerInfo.SwamperExperience*2).ToString());
        }
        PlayerInfo.CajunCoins -= Required_CajunCoins;
        DATA.SET("CajunCoins",PlayerInfo.CajunCoins);
        KONTAGENT.Ingame_Purchase(7,"2x",0,10);

        StartCoroutine(m_Results.ExperienceGained());
        // Removing the 2x sprite's parent takes the offer off the screen after a purchase.
        Destroy(m_2xSprite.transform.parent.gameObject);
        Purchase_Popup.Translate(new Vector3(-100.0f,0.0f,0.0f));
      }
    }else if(button_name == "no"){
      Purchase_Popup.Translate(new Vector3(-100.0f,0.0f,0.0f));
    }else if(button_name == "ok"){
      NotEnough_Popup.Translate(new Vector3(-100.0f,0.0f,0.0f));
    }
    // POPUP is cleared after every button except "2x", which returns early.
    POPUP = false;
  }
}
