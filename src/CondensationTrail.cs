/*
 * A steam mark that removes itself after duration seconds. One in twenty marks starts dripping
 * downward somewhere between 25% and 95% of its life.
 */
using UnityEngine;

public class CondensationTrail : MonoBehaviour
{
   public float duration;
   public float maxDribble = 0.15f;
   private float dribbleTime;
   private float endTime;
   private float dribbleSpeed;

   private Vector3 startPos;
   private bool dribble;

   void Start()
   {
      endTime = Time.time + duration;
      dribble = Random.value > 0.95f;
      startPos = transform.position;

      if (dribble)
      {
         dribbleTime = Time.time + duration*0.25f + duration*0.7f*Random.value;
         // Speed is maxDribble divided by 10 to 15; at 0.15 that is 0.01 to 0.015 units per
         // second.
         dribbleSpeed = maxDribble / (10f + 5f*Random.value);
      }
   }

   void Update()
   {
      if (dribble && Time.time > dribbleTime)
      {
         transform.position += Vector3.down*dribbleSpeed * Time.deltaTime;
      }

      if (Time.time > endTime)
      {
         Destroy(gameObject);
      }
   }
}
