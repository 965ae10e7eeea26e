// Stand-in for UnityEngine.Animator (Unity engine): no animation, it records the state last played.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private string state;

        public void Play(string stateName) { state = stateName; }
    }
}
