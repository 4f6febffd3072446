// Stand-in for the HUD Text plug-in (bl_HUDText): floating texts over objects. Nothing is drawn
// here: each new text is logged, kept in Texts and dropped after its time (scaled game time).
// Not the plug-in's code; written from the game's callers.
using System.Collections.Generic;
using UnityEngine;

public enum bl_Guidance
{
    LeftDown
}

public class bl_HUDText : MonoBehaviour
{
    public class Entry
    {
        public string Text;
        public Transform Target;
        public Color Color;
        public int Size;
        public float TimeLeft;
    }

    private readonly List<Entry> texts = new List<Entry>();

    /// <summary>The texts shown now, oldest first.</summary>
    public IReadOnlyList<Entry> Texts
    {
        get { return texts; }
    }

    public void NewText(string text, Transform target, Color color, int size, float speed, float yAcceleration, float seconds, bl_Guidance guidance)
    {
        texts.Add(new Entry { Text = text, Target = target, Color = color, Size = size, TimeLeft = seconds });
        Debug.Log("HUD: " + text);
    }

    public void RemoveTextOnThisTransform(Transform target)
    {
        texts.RemoveAll(e => e.Target == target);
    }

    public void RemoveAllText()
    {
        texts.Clear();
    }

    private void Update()
    {
        for (int i = texts.Count - 1; i >= 0; i--)
        {
            texts[i].TimeLeft -= Time.deltaTime;
            if (texts[i].TimeLeft <= 0)
            {
                texts.RemoveAt(i);
            }
        }
    }
}
