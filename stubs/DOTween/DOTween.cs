// Stand-in for DG.Tweening: M3_GameManager names the namespace and calls nothing in it. A
// namespace reaches another assembly only through a type, so it holds one empty class.
namespace DG.Tweening
{
    internal static class DOTween
    {
    }
}
