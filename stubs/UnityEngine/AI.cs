// A stand-in of the Unity engine API: a navigation agent with no navmesh. While enabled and not
// stopped it drives its object straight toward its destination.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public bool isStopped;
        public bool autoBraking = true;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public Vector3 velocity;
        public Vector3 nextPosition;
        private Vector3? target;

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => SetDestination(value);
        }

        private Vector3 Position => updatePosition ? transform.position : nextPosition;

        public bool SetDestination(Vector3 point)
        {
            // Returns false without the error Unity logs when SetDestination is called on an agent
            // that is inactive or not on a navmesh.
            if (!isActiveAndEnabled)
            {
                return false;
            }
            if (target == null && !updatePosition)
            {
                nextPosition = transform.position;
            }
            target = point;
            return true;
        }

        /// <summary>
        /// Always succeeds here; Unity's Warp returns false when no navmesh lies near the position.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            nextPosition = newPosition;
            velocity = Vector3.zero;
            return true;
        }

        private void OnDisable()
        {
            target = null;
            velocity = Vector3.zero;
        }

        internal static void StepAll(float dt)
        {
            foreach (Object o in Host.SceneObjects(typeof(NavMeshAgent)))
            {
                NavMeshAgent agent = (NavMeshAgent)o;
                if (agent.isActiveAndEnabled && dt > 0)
                {
                    agent.Step(dt);
                }
            }
        }

        private void Step(float dt)
        {
            Vector3 position = Position;
            Vector3 wanted = Vector3.zero;
            if (target != null && !isStopped)
            {
                Vector3 toTarget = target.Value - position;
                toTarget.y = 0;
                float distance = toTarget.magnitude;
                if (distance > 0.05f)
                {
                    // Brakes in time to stop at the destination, as the agent's auto-braking does.
                    float arriving = autoBraking ? System.Math.Min((float)System.Math.Sqrt(2 * acceleration * distance), distance / dt) : distance / dt;
                    wanted = toTarget / distance * System.Math.Min(speed, arriving);
                }
            }
            velocity = Vector3.MoveTowards(velocity, wanted, acceleration * dt);
            position += velocity * dt;
            if (updatePosition)
            {
                transform.position = position;
            }
            nextPosition = position;
            if (updateRotation && velocity.magnitude > 0.1f)
            {
                transform.rotation = Quaternion.LookRotation(new Vector3(velocity.x, 0, velocity.z));
            }
        }
    }
}
