using System.Collections.Generic;
using UnityEngine;
using RangerCommon;

namespace BelvoTix{
	public partial class LaserBullet:MonoBehaviour{

		public int abilityCategoryID;

		private LineRenderer reader;
		private RaycastHit hit;
		private Ray ray;


		[System.NonSerialized]
		public int hurt;
		[System.NonSerialized]
		public Tank parentTank;

		public Transform shooter;

		private BoxCollider boxCollider;

		void Awake()
		{
			reader = gameObject.GetComponent<LineRenderer> ();
		}


		// Use this for initialization
		void Start () {
			reader.positionCount = 2;
			reader.startWidth = 2;
			reader.endWidth = 2;
			reader.SetPosition (0, transform.position);
			reader.SetPosition (1, endPosition);


			// The beam lives for half a second. Its hits are resolved once here, not every frame.
			Destroy (gameObject, 0.5f);

			Ray shootRay = new Ray ();
			shootRay.origin = transform.position;
			shootRay.direction = endPosition - transform.position;
				

			// Sphere cast of radius 1 along the whole beam. Every tank it passes through is hit,
			// not just the first, and once however many of its colliders the beam crosses.
			var hits = Physics.SphereCastAll (shootRay, 1, Vector3.Distance (endPosition, transform.position));
			HashSet<Unit> hitUnits = new HashSet<Unit> ();
			foreach (var hit in hits) {
				var tran = hit.transform;
				if (tran.tag == "Tank" || tran.tag == "Enemy") {

					// Damage is dealt only by the owner's client, and the shooter never hits its
					// own transform.
					if (parentTank != null && tran != parentTank.transform && parentTank.rangerView != null && parentTank.rangerView.isMine) {

						Unit unit = tran.GetComponent<Unit> ();
						if (unit != null && hitUnits.Add (unit)) {
							unit.TakeDamage (hurt, parentTank);

							var abilty = parentTank.GetAbilityByCategory (abilityCategoryID);
							if (abilty != null) {
								abilty.execute (unit);
							}
						}
					}
				}
			}
		}
		
		// Update is called once per frame
		void Update () {
			if (shooter != null) {
				// Keeps the beam's start attached to the moving shooter. The end point stays where
				// it was set in Start.
				reader.SetPosition (0, shooter.position);

			}
		}

		void OnTriggerEnter(Collider collider){
		
			print ("laser trigger!!");
			if (collider.tag == "Tank" || collider.tag == "Enemy") {
				

				// Unlike the sweep in Start, this path does not exclude the shooter's own tank.
				if (parentTank != null && parentTank.rangerView != null && parentTank.rangerView.isMine) {
					Unit unit = collider.GetComponent<Unit> ();
					if (unit != null) {
						unit.TakeDamage (hurt, parentTank);

						var abilty = parentTank.GetAbilityByCategory (abilityCategoryID);
						if(abilty != null){
							abilty.execute (unit);
						}

					}
				}
			}
		}

		void addColliderToLine()
		{
			Vector3 startPos = transform.position;
			Vector3 endPos = endPosition;
			//based on projection angle set collider for line
			BoxCollider col = new GameObject("Collider").AddComponent<BoxCollider>();
			col.transform.parent = reader.transform;
			float lineLength = Vector3.Distance(startPos,endPos); // length of line
			col.size = new Vector3(lineLength, 0.1f, 1f); // size of collider is set where X is length of line, Y is width of line, Z will be set as per requirement
			Vector3 midPoint = (startPos + endPos)/2;
			col.transform.position = midPoint; // setting position of collider object
			// Following lines calculate the angle between startPos and endPos
			float angle = (Mathf.Abs(startPos.z - endPos.z)) / (Mathf.Abs(startPos.x - endPos.x));
			// Flips the sign so the slope follows the direction of the line in the XZ plane. When
			// start and end share the same x, the division above is by zero.
			if(!((startPos.z<endPos.z && startPos.x>endPos.x) || (endPos.z<startPos.z && endPos.x>startPos.x)))
			{
				angle*=(-1);
			}
			angle = Mathf.Rad2Deg * Mathf.Atan(angle);
			col.transform.Rotate(0,angle,0);
		}

		void AdjustLineCollider(BoxCollider col, Vector3 startPos, Vector3 endPos)
		{
			float length = Vector3.Distance(startPos, endPos);
			col.size = new Vector3(length, 0.1f, 1f);//size of collider is set where X is length of ray, Y is width of cast object, Z will be set as per requirement
			col.center = Vector3.zero;
			// Points the collider's Z axis at the start point, while its size puts the length on
			// X.
			col.transform.LookAt(startPos);
		}
	}
}
