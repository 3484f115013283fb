using UnityEngine;

// Texture scrolling script carried on clothes prefabs; CharacterGenerate copies it onto the combined mesh.
public class TextureOffset : MonoBehaviour
{
}
