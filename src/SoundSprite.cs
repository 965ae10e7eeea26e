/*
 * Keeps its GameObject alive across scene loads by calling DontDestroyOnLoad in Awake.
 */
using UnityEngine;

public class SoundSprite : MonoBehaviour
{

    public SoundSprite()
    {

    }

    // Use this for initialization
    void Awake()
    {
        GameObject.DontDestroyOnLoad(gameObject);
    }

    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }
}
