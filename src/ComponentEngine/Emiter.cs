/*
 * Plain state holders for firing projectiles. An EmiterHelper carries one emission's shared state,
 * and each BulletHelper carries one bullet's state, taking master, emiter and layer from the
 * EmiterHelper it is built with.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ComponentEngine
{
    public class EmiterHelper
    {
        public Vector3 init_base_pos = Vector3.zero;
        public Quaternion init_base_rot = Quaternion.identity;
        public Vector3 next_offset = Vector3.zero;
        public float born_time;
        public Emiter emiter;
        public Bullet bullet;
        public ActionHelper action_helper;
        public DomeUnitCore master;

        public int leave_bullet_count;
        public float last_emit_time;
        public Transform base_node;
        public float next_angle;
        public Transform target;
        public Vector3 target_pos;
        public int emit_count;
        public int iLayer;

        public EmiterHelper(Emiter emiter, DomeUnitCore master, Bullet bullet, ActionHelper action_helper)
        {
            this.emiter = emiter;
            this.bullet = bullet;
            this.master = master;
            this.action_helper = action_helper;
            // The layer comes from the master's game object; with no master or no game object, the
            // named Default layer is used.
            if (master != null && master.BaseGameObject != null)
            {
                this.iLayer = master.BaseGameObject.layer;
            }
            else
            {
                this.iLayer = LayerMask.NameToLayer("Default");
            }
            
        }
    }
	

	public class CollisionStatus{
		public bool is_in;
		public int  count;
		
		public CollisionStatus(){
			is_in=false;
			count=0;
		} 
	}
	
    public class BulletHelper
    {
        /// <summary>
        /// The constructor always overwrites this, so -1 is never seen after construction.
        /// </summary>
        public int index = -1;
        public Emiter emiter;
        public Bullet bullet;
        public DomeUnitCore master;
        public EmiterHelper emiter_helper;

        public Transform base_node;
        public Transform target;
        public Vector3 target_pos;

        public GameObject entity;
        public Vector3 born_pos;
		public Quaternion born_rot;
		public Vector3 init_base_pos = Vector3.zero;
		public Quaternion init_base_rot = Quaternion.identity;
		public Vector3 pos_on_actor = Vector3.zero;
		public Quaternion rot_on_actor = Quaternion.identity;

        public float born_time;
        public QuadBez move_curve;
        public float fly_time;

        public float last_collide_time;
        public int leave_count;

        /// <summary>
        /// Holds one CollisionStatus per unit; each starts with is_in false and count zero.
        /// </summary>
        public Dictionary<DomeUnitCore, CollisionStatus> collided_units = new Dictionary<DomeUnitCore, CollisionStatus>();
        
        /// <summary>
        /// Stays 1 when no EmiterHelper is passed; otherwise it is replaced by the layer the
        /// EmiterHelper constructor chose.
        /// </summary>
        public int iLayer = 1; 

        public BulletHelper(Bullet bullet, int index, EmiterHelper emiter_helper = null)
        {
            this.bullet = bullet;
            this.index = index;
            
            // Without an EmiterHelper, emiter_helper, master and emiter stay null, and only bullet
            // and index are set.
            if(emiter_helper != null){
                this.emiter_helper = emiter_helper;
                master = emiter_helper.master;
                this.emiter = emiter_helper.emiter;
                this.iLayer = emiter_helper.iLayer;			
            }
        }

	}
}
