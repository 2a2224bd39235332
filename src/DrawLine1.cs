/*
 * Lets the player paint black blocks onto m_obj's main texture with the left mouse button,
 * restores the Start snapshot on Escape, and on Q logs the percentage of white pixels in an
 * InkCanvas paint texture. Disabling the component fills the texture white by overwriting the
 * snapshot array, so every later Escape also restores white.
 */
using Es.InkPainter;
using UnityEngine;

public class DrawLine1 : MonoBehaviour
{
    public GameObject m_obj;
    Texture2D m_tex;
    public Color m_color;
    private Color original_color;

    private Color[] m_textureColorsStart;
    private MeshCollider meshCollider;
    private RenderTexture rt;
    public InkCanvas ink;
    private Collider col;
    public int size = 3;
    void Start()
    {
        m_tex = m_obj.GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
        // This snapshot is what Escape restores. OnDisable later overwrites it in place.
        m_textureColorsStart = m_tex.GetPixels();
    }

    void OnDisable()
    {
        // m_textureColorsStart and m_tex are set in Start, so this needs Start to have run.
        for (int i = 0; i < m_textureColorsStart.Length; i++)
        {
            // Reuses the snapshot array as the white buffer, so the original colors are gone once
            // this runs.
            m_textureColorsStart[i] = Color.white;
        }
        m_tex.SetPixels(m_textureColorsStart);
        m_tex.Apply();
    }

    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Input.GetMouseButton(0))
        {
            if (Physics.Raycast(ray, out hit))
            {
                // textureCoord is only meaningful for a MeshCollider hit. It is scaled from 0..1
                // UV into pixel coordinates.
                Vector2 pixelUV = hit.textureCoord;
                Debug.Log("pixelUV:"+pixelUV);
                pixelUV.x *= m_tex.width;
                pixelUV.y *= m_tex.height;
                // With size 3, UV (0.25, 0.5) on a 512 by 512 texture gives pixel (128, 256). i
                // then runs 127..130 and j runs 255..258, painting a 4 by 4 block.
                for (float i = pixelUV.x -1; i < pixelUV.x + size; i++)
                {
                    for (float j = pixelUV.y -1; j < pixelUV.y + size; j++)
                    {
                        m_tex.SetPixel((int)i, (int) j, Color.black);
                        Debug.Log(m_tex.GetPixel((int)i, (int) j));
                    }
                }

                Debug.Log(pixelUV);
                // One Apply per frame uploads all of the SetPixel changes together.
                m_tex.Apply();
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            m_tex.SetPixels(m_textureColorsStart);
            m_tex.Apply();
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            Debug.Log("ink"+ ink);
            RenderTexture temprt = ink.GetPaintMainTexture("House (Instance)");
            Debug.Log("temprt"+temprt);
            CheckPercent(temprt);
            
        }
    }
    /// <summary>
    /// Blits the texture into a temporary RenderTexture and reads it back into a new RGBA32
    /// Texture2D owned by the caller. It then restores the previously active target and releases
    /// the temporary one.
    /// </summary>
    Texture2D TextureToTexture2D(Texture texture)
    {
        Texture2D texture2D = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
        RenderTexture currentRT = RenderTexture.active;
        RenderTexture renderTexture = RenderTexture.GetTemporary(texture.width, texture.height, 32);
        Graphics.Blit(texture, renderTexture);
 
        RenderTexture.active = renderTexture;
        texture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        texture2D.Apply();
 
        RenderTexture.active = currentRT;
        RenderTexture.ReleaseTemporary(renderTexture);
        return texture2D;
    }

    void CheckPercent(RenderTexture rt)
    {
        // ReadPixels reads from RenderTexture.active, so rt is activated for the copy and the old
        // target is restored afterwards.
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = rt;
        Texture2D dest = new Texture2D(rt.width, rt.height, TextureFormat.RGBA32, false);
        dest.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        dest.Apply();
        float prePixel = 0;
        Color[] pixels = dest.GetPixels();
        for (int i = 0; i < pixels.Length; i++)
        {
            // Uses Unity's Color equality against Color.white, so only pixels comparing equal to
            // white are counted.
            if(pixels[i] == Color.white)
            {
                prePixel++;
            }
        }
        // Divides by rt's own pixel count: 131072 white pixels in a 512 by 512 texture (262144)
        // log 50%.
        Debug.Log(prePixel/pixels.Length*100+"%");
        RenderTexture.active = previous;
        // dest is created on every call, so it is freed here.
        Destroy(dest);
    }
}
