// Stand-in for a SmoothMoves animation played as one piece (a banner that moves between two
// points): Play shows it at the start point and moves it to the end point, and it stops
// playing when its length has passed on the frame loop.
using UnityEngine;

namespace SmoothMoves
{
    public class SmoothMove : MonoBehaviour
    {
        public float length = 2f;
        Vector3 from, to;
        float played = -1f;

        public void Init(Vector3 from, Vector3 to)
        {
            this.from = from;
            this.to = to;
            transform.position = from;
        }

        public void SetActive(bool active) { gameObject.SetActive(active); }

        public void Play()
        {
            SetActive(true);
            played = 0f;
            transform.position = from;
        }

        public bool IsPlaying() { return played >= 0f && played < length; }

        void Update()
        {
            if (!IsPlaying()) return;
            played += Time.deltaTime;
            transform.position = Vector3.Lerp(from, to, played / length);
        }
    }
}
