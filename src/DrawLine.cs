/*
 * Lets the player paint black blocks onto m_obj's main texture by holding the left mouse button
 * over it, restores the texture on Escape, and on Q logs what share of an InkCanvas paint texture
 * still matches the texture's first original pixel. Start must run first, because it caches the
 * texture and the pixel snapshot that Update and CheckPercent rely on.
 */
using Es.InkPainter;
using UnityEngine;

public class DrawLine : MonoBehaviour
{
    public GameObject m_obj;
    Texture2D m_tex;
    public Color m_color;
    private Color original_color;

    private Color[] m_textureColorsStart;
    private MeshCollider meshCollider;
    private RenderTexture rt;
    public InkCanvas ink;
    public int size = 3;
    void Start()
    {
        // The as cast yields null if the main texture is not a Texture2D, and GetPixels below
        // needs a CPU-readable texture.
        m_tex = m_obj.GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
        Debug.Log(gameObject.name+"m_tex:"+m_tex);
        m_textureColorsStart = m_tex.GetPixels();
        // Index 0 of GetPixels is the bottom-left pixel. Its color is the reference that
        // CheckPercent counts as unpainted.
        original_color = m_textureColorsStart[0];
    }

    private void OnDisable()
    {
        
    }

    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Input.GetMouseButton(0))
        {
            if (Physics.Raycast(ray, out hit))
            {
                // textureCoord is only meaningful when the hit collider is a MeshCollider. It is
                // scaled below from 0..1 UV into pixel coordinates.
                Vector2 pixelUV = hit.textureCoord;
                Debug.Log("pixelUV:"+pixelUV);
                pixelUV.x *= m_tex.width;
                pixelUV.y *= m_tex.height;
                // With size 3, a hit at pixel (128, 64) runs i over 127..130 and j over 63..66.
                // That paints a 4 by 4 block, size + 1 per side, starting one pixel below and left
                // of the hit; the casts truncate the float indices.
                for (float i = pixelUV.x -1; i < pixelUV.x + size; i++)
                {
                    for (float j = pixelUV.y -1; j < pixelUV.y + size; j++)
                    {
                        m_tex.SetPixel((int)i, (int) j, Color.black);
                        Debug.Log(m_tex.GetPixel((int)i, (int) j));
                    }
                }

                Debug.Log(pixelUV);
                // Apply uploads all SetPixel changes to the GPU once per frame rather than once
                // per pixel.
                m_tex.Apply();
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Writes back the snapshot taken in Start, undoing every stroke at once.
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
    /// Copies any texture into a new CPU-readable RGBA32 Texture2D by blitting it into a temporary
    /// RenderTexture and reading that back. The previously active RenderTexture is restored, the
    /// temporary one is released, and the caller owns the returned texture.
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
            // ReadPixels copies from RenderTexture.active, so rt is made active for the read and
            // the earlier target is put back afterwards.
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = rt;
            Texture2D dest = new Texture2D(rt.width, rt.height, TextureFormat.RGBA32, false);
            dest.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            dest.Apply();
            float prePixel = 0;
            foreach (Color color in dest.GetPixels())
            {
                if (color == original_color)
                {
                    prePixel++;
                }
            }
            // The count is divided by the number of pixels in the Start snapshot: 1024 matches
            // over a 64 by 64 snapshot (4096) logs 25%.
            Debug.Log(prePixel/m_textureColorsStart.Length*100+"%");
            RenderTexture.active = previous;
            // dest is created on every call, so it is destroyed here so textures do not pile up.
            Destroy(dest);
    }
}
