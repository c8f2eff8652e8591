// Stand-in for the DOTween library (outside code, not available here): src only imports the namespace DG.Tweening.
namespace DG.Tweening {
}
