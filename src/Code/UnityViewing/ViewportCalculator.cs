/*
 * Sets the camera's viewport, at full height, to the X and width of the ViewportValues entry whose
 * ratio is nearest the screen's aspect ratio.
 */
using UnityEngine;

public class ViewportCalculator : MonoBehaviour 
{
    public ViewportValues[] values;
    
    void Awake()
    {
        //Calculate aspect ratio...
        float smallest_difference = 5.0f;//higher than any diff - usually widescreen
        
        float xval = 0;
        float wval = 0;
        
        // A 1920 by 1080 screen gives 1.78, so an entry at 1.78 beats one at 1.33; with no entry
        // closer than 5, x and width stay 0.
        float screen_ratio = (float)Screen.width / Screen.height;
        
        foreach( ViewportValues vp in values )
        {
            var diff = Mathf.Abs( (vp.ratio-screen_ratio) );
            if( diff < smallest_difference )
            {
                smallest_difference = diff;
                xval = vp.X_Value;
                wval = vp.W_Value;
            }
        }
        
        camera.rect = new Rect(xval,0.0f,wval,1.0f);
    }
}

[System.Serializable]
public class ViewportValues
{
    public string name;
    public float ratio;
    public float X_Value;
    public float W_Value;
}
