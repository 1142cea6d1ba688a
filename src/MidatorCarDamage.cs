/*
 * Deforms and darkens a car's meshes where it is hit. Start picks the mesh filters
 * (optionalMeshList if it has entries, otherwise all child meshes), paints every vertex white and
 * sets every vertex integrity to 255. Init must run afterwards, because OnMeshForce does nothing
 * until Init sets valid and fills the references it reads. Collisions and explosions both feed
 * OnMeshForce, which pushes vertices and optional points within demolutionRange of the impact,
 * lowers their integrity to shade them grey, and may spawn an engine fire. RestoreMesh blends
 * vertices back toward the copy saved by Init when save_mesh is set, and blends colors back to
 * white.
 */
using System.Collections.Generic;
using UnityEngine;

public class MidatorCarDamage : MonoBehaviour
{
    public float impactDirManipulator = 0.0f;
    public MeshFilter[] optionalMeshList;
    private MeshFilter[] meshfilters;


    private float sqrDemRange;
    public bool valid = false;
    private Way hw;
    private Transform tr;
    public Component[] BreakableAutoParts;

    private byte vDmg;
    /// <summary>
    /// Per mesh filter, one byte per vertex: 255 means undamaged and lower values mean more damage;
    /// the vertex color mirrors this value.
    /// </summary>
    private Dictionary<MeshFilter, byte[]> vertIntegrity = new Dictionary<MeshFilter, byte[]>();
    public bool isOpponent;
    public bool isCop;

    [HideInInspector]
    public float hitResult;
    private Vector3 plv;
    private Vector3 myv;

    public void Start()
    {
        if (optionalMeshList.Length > 0)
        {
            meshfilters = optionalMeshList;
        }
        else { meshfilters = GetComponentsInChildren<MeshFilter>(); }
        // Squared once here, so changes to demolutionRange after Start are not picked up; distance
        // checks compare squared lengths to avoid square roots.
        sqrDemRange = demolutionRange * demolutionRange;

        foreach (MeshFilter mf in meshfilters)
        {
            var verts = mf.mesh.vertices;
            var colors = new Color32[verts.Length];
            vertIntegrity[mf] = new byte[verts.Length];

            for (var i = 0; i < verts.Length; i++)
            {
                colors[i] = new Color32(255, 255, 255, 255);
                vertIntegrity[mf][i] = 255;
            }
            mf.mesh.colors32 = colors;
        }
    }
    public float maxMoveDelta = 1.0f;
    public float maxCollisionStrength = 50f;
	public float YforceDamp = 1;
    public float demolutionRange = 1.5f;
    float MassK = 1;
    float myMass = 1000;


    public Transform[] OptionalPoints;

	
    public bool save_mesh;


    public void Init()
    {

        tr = transform;                
        // Needs a scene object named "way" with a Way component; its car is used by the distance
        // check in OnMeshForce.
        hw = GameObject.Find("way").GetComponent(typeof(Way)) as Way;
        WhiteOpaque = new Color32(255, 255, 255, 255);
          
        // Own mass, used as the divisor for the mass ratio in OnCollisionEnter.
        myMass = gameObject.rigidbody.mass;

        if (save_mesh)
        {
            SaveVerts();
        }
        valid = true;
    }

    public void OnCollisionEnter(Collision collision)
    {

        if (collision.contacts.Length > 0)
        {
            // Contacts with a layer 8 collider scale both the power and the direction bias by
            // 0.01; only the first contact's layer is checked, and the factor applies to every
            // contact.
            float vel_adiust = 1;
            
            if (collision.contacts[0].otherCollider.gameObject.layer == 8)
            {
                vel_adiust = 0.01f;
            }
            


            Vector3 relVel = collision.relativeVelocity;
			relVel.y = relVel.y*YforceDamp;


            for (int i = 0; i < collision.contacts.Length; i++)
            {
                Vector3 impactDir = transform.position - collision.contacts[i].point;
                // Power is the relative speed weighted by how far the contact normal points toward
                // this object's center. For example, speed 25 and dot 0.8 give 20, which divided
                // by maxCollisionStrength 50 becomes force 0.4; a negative dot is clamped to 0 at
                // the call below.
                float power = relVel.magnitude * Vector3.Dot(collision.contacts[i].normal, impactDir.normalized);

                if (collision.contacts[i].otherCollider.gameObject.rigidbody)
                {
                    MassK = collision.contacts[i].otherCollider.gameObject.rigidbody.mass / myMass;
                }
                else
                {
                    MassK = 1;
                }

                // Pulls the mass ratio toward 1: a 2000 kg body against a 1000 kg car gives 2,
                // damped to 1.2, while a 500 kg body gives 0.5, raised to 0.9. Without a rigidbody
                // the ratio is 1.
                if (MassK > 1) MassK = 1 + (MassK - 1) * 0.2f;
                if (MassK < 1) MassK = MassK + (1 - MassK) * 0.8f;

                // These checks run before the current contact is applied and stop it and the
                // remaining contacts from being processed.
                if ((collision.contacts[i].thisCollider.name.Contains("Wheel")))
                {
                    return;
                }
                if ((collision.contacts[i].otherCollider.name.Contains("Wheel")))
                {
                    return;
                }
                if (collision.contacts[i].otherCollider.name.Length < 1)
                {
                    return;
                }
                if (collision.contacts[i].otherCollider.tag == ("PowerUp"))
                {
                    return;
                }
                // Dividing relVel by 30 biases the push direction along the relative velocity.
                OnMeshForce(collision.contacts[i].point, Mathf.Clamp01((vel_adiust * power) / maxCollisionStrength), MassK, vel_adiust * relVel / 30);
            }
        }
    }


    public void OnMeshForceExplosion(Vector3 pos, float force)
    {
        // The very large relVel dominates the normalized direction, so vertices move close to the
        // (1, 1, 1) diagonal whatever their position relative to pos.
        OnMeshForce(pos, force, 1, new Vector3(1000, 1000, 1000));
    }

    public void OnMeshForce(Vector4 originPosAndForce)
    {
        // xyz is the origin and w is the force; MassK is whatever value the last collision left in
        // the field.
        OnMeshForce((Vector3)originPosAndForce, originPosAndForce.w, MassK, Vector3.zero);
    }

    public void OnMeshForce(Vector3 originPos, float force, float MassK, Vector3 relVel)
    {
        if (valid)
        {
            // A squared distance of 180 means nothing happens unless the player car is within
            // about 13.4 units of this car.
            if ((hw.car.transform.position - tr.position).sqrMagnitude < 180)//for LOD optimization
            {

                // Receives the unclamped force, so maxForceToWaste can be above 1. A contact with no
                // force spawns no fire, and once wasted is set, no more fires spawn.
                if (wasted == false && force > 0) { ProcessForce(force); }
                force = Mathf.Clamp01(force);
                foreach (MeshFilter mf in meshfilters)
                {
                    Vector3[] verts = mf.mesh.vertices;
                    Color32[] colors = mf.mesh.colors32;

                    for (var i = 0; i < verts.Length; i++)
                    {
                        // The vertex's world position is built from this object's localScale plus
                        // the mesh filter's rotation and position.
                        Vector3 localPos = Vector3.Scale(verts[i], transform.localScale);
                        Vector3 globalPos = mf.transform.position + mf.transform.rotation * localPos;

                        Vector3 impactDir = globalPos - originPos;
                        Vector3 relToCenterDir = transform.position - globalPos;
                        relToCenterDir.y = 0;


                        if (impactDir.sqrMagnitude < sqrDemRange)
                        {
                            // Falloff is linear in squared distance. With demolutionRange 1.5
                            // (2.25 squared), a vertex 0.75 away gives 0.5625/2.25 = 0.25, so it
                            // moves by 75% of force times maxMoveDelta; at the edge of the range
                            // it does not move.
                            float processedForce = Mathf.Clamp01(impactDir.sqrMagnitude / sqrDemRange);
                            float deltaForce = (force * (1 - processedForce)) * maxMoveDelta;

                            // With impactDirManipulator 0 the push points away from the impact,
                            // and at 1 it points horizontally toward this object's center; relVel
                            // is added before normalizing.
                            Vector3 impulse = ((relVel + Vector3.Slerp(impactDir, relToCenterDir, impactDirManipulator)).normalized) * deltaForce;
                           
                            // The impulse is world-space, so it is rotated into the mesh's local space
                            // before moving the vertex.
                            verts[i] += Quaternion.Inverse(mf.transform.rotation) * impulse;
                            // A deltaForce of 0.05 gives about 128, which leaves integrity at 127;
                            // from 0.1 up it gives 255, which leaves 0.
                            vDmg = (byte)Mathf.RoundToInt(Mathf.Clamp01(10.0f * deltaForce) * 255);
                            // Integrity only ever goes down, so the grey shade records the worst
                            // hit a vertex has taken.
                            if ((255 - vDmg) < vertIntegrity[mf][i]) { vertIntegrity[mf][i] = (byte)(255 - vDmg); }
                            colors[i] = new Color32(vertIntegrity[mf][i], vertIntegrity[mf][i], vertIntegrity[mf][i], 255);
                        }
                        
                    }

                    mf.mesh.vertices = verts;
                    mf.mesh.colors32 = colors;
                    // Bounds are recalculated after each deformed mesh is written back, so culling
                    // follows the new shape.
                    mf.mesh.RecalculateBounds();
                }
                //for specified Particle or any other point
                foreach (Transform Tr in OptionalPoints)
                {
                    // After the per-mesh loop, so each optional point moves once for every
                    // force.
                    Vector3 impactDir = Tr.position - originPos;
                    Vector3 relToCenterDir = transform.position - Tr.position;
                    relToCenterDir.y = 0;
                    if (impactDir.sqrMagnitude < sqrDemRange)
                    {
                        float processedForce = Mathf.Clamp01(impactDir.sqrMagnitude / sqrDemRange);
                        float deltaForce = (force * (1 - processedForce)) * maxMoveDelta;

                        Vector3 impulse = ((relVel + Vector3.Slerp(impactDir, relToCenterDir, impactDirManipulator)).normalized) * deltaForce;
                        Tr.position += impulse;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A restore_condition of 0 leaves the mesh unchanged, 1 snaps vertices to the saved copy and
    /// colors to white, and 0.5 goes halfway. It reads sverts and WhiteOpaque, so Init with
    /// save_mesh set must have run first.
    /// </summary>
    public void RestoreMesh(float restore_condition)
    {
        foreach (MeshFilter mf in meshfilters)
        {
            Vector3[] verts = mf.mesh.vertices;
            Color32[] colors = mf.mesh.colors32;

            for (var i = 0; i < verts.Length; i++)
            {
                verts[i] = Vector3.Lerp(verts[i], sverts[i], restore_condition);
                colors[i] = Color32.Lerp(colors[i], WhiteOpaque, restore_condition);
            }
            mf.mesh.vertices = verts;
            mf.mesh.colors32 = colors;
            mf.mesh.RecalculateBounds();
        }
    }


    Vector3[] sverts;
    Color32 WhiteOpaque;



private void SaveVerts()
{
      // Copies the vertices of the first entry of optionalMeshList as they are at Init, before any
      // damage.
      sverts = new Vector3[optionalMeshList[0].mesh.vertices.Length];
      for (int i = 0; i < optionalMeshList[0].mesh.vertices.Length; i++)
      {
          sverts[i] = new Vector3(optionalMeshList[0].mesh.vertices[i].x, optionalMeshList[0].mesh.vertices[i].y, optionalMeshList[0].mesh.vertices[i].z);
      }
}

	private void ProcessForce(float force)
	{

        
        // wasted is set before spawning, so the hit that exceeds maxForceToWaste still gets its
        // fire and only later hits get none; for example, with maxForceToWaste 0.8 a force of 0.9
        // spawns Fire3 and then stops further fires.
        if (force > maxForceToWaste) { wasted = true; }

        string fire_name = "Effects/Fire1";

        // Force below 0.3 loads Fire1, 0.3 up to 0.7 loads Fire2, and 0.7 or more loads Fire3.
        if (force >= 0.3f && force < 0.7f)
        {
            fire_name = "Effects/Fire2";
         }
        if (force >= 0.7f)
        {
             fire_name = "Effects/Fire3";
        }


        // Needs a child named "Engine" and the prefab under a Resources folder; the fire is
        // parented there at the local origin so it follows the car.
        GameObject fire = (GameObject)Instantiate(Resources.Load(fire_name), tr.FindChild("Engine").position, Quaternion.identity);

        fire.transform.parent = tr.FindChild("Engine");
        fire.transform.localPosition = new Vector3(0, 0, 0);
	}









    private bool wasted = false;
    public float maxForceToWaste;
}
