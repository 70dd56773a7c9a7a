using UnityEngine;

/// <summary>
/// Asset holding a string array filled from an editor script.
/// </summary>
public class StringHolder : ScriptableObject
{
    public string[] content;

    public StringHolder(string[] content) 
    {
        // Construct string holder asset with content passed from editor script        
        this.content = content;
    }
}
