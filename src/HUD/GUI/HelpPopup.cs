/*
 * Open shifts the panel 500 units left and starts its scroll text; Close shifts it back and closes
 * the text; the OPEN flag makes repeat calls do nothing.
 */
using UnityEngine;

public class HelpPopup : MonoBehaviour {

    public string m_Text = string.Empty;
    public ScrollText m_ScrollText;

    bool OPEN = false;

	public void Open() {
        if (OPEN) return;
        OPEN = true;
        this.transform.Translate(new Vector3(-500, 0, 0));
        m_ScrollText.Setup(m_Text);
    }

    public void Close() {
        if (!OPEN) return;
        OPEN = false;
        this.transform.Translate(new Vector3(500, 0, 0));
        m_ScrollText.Close();
    }


}
