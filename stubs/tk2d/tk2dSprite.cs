// Stand-in for 2D Toolkit's sprites and sprite collections: a sprite keeps its collection, current sprite name,
// colour and scale. There is no art (blank placeholders), so every sprite name is taken. Nothing is drawn.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

public class tk2dSpriteCollection : MonoBehaviour
{
    public tk2dSpriteCollectionData spriteCollection;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public tk2dSpriteCollectionData Collection;
    public string spriteName = string.Empty;

    public bool SetSprite(string name)
    {
        spriteName = name;
        return true;
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string name)
    {
        Collection = newCollection;
        return SetSprite(name);
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}
