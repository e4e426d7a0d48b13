/*
 * Damages the player's car when its trigger touches a car of another team, as long as neither car
 * was killed within the last 10 seconds. The args car, other car and damage go to doDamage. Start
 * disables the trigger on every non-player car.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] public class CarDmgZone : MonoBehaviour {
	public float dmgCoef = 1;
	private Car car;
	private Game g;
	
	new public void Start (){
		g = (Game)FindObjectOfType(typeof(Game));
		car = (Car)g.getTopParent(gameObject.transform).GetComponent(typeof(Car));
		
		if(car != g.player){
			collider.enabled = false;
			return;
		}
		
	}
	
	new public void OnTriggerEnter(Collider col){
		if(car != g.player){
			print("WARNING: CarDmgZone is still enabled for enemy car!");
			return;
		}
		var colCar = (Car)g.getTopParent(col.gameObject.transform).GetComponent(typeof(Car));
		if(!colCar) return;
		
		if(colCar.teamName != car.teamName){
			if(colCar.secsSinceKilled >= 10 && car.secsSinceKilled >= 10){ // respawn 10 sec spawn protection
				if(colCar == car){
					print("ABORT enemy and car are the same!");
					return;
				}
				
				var args = new ArrayList();
				args.Add(car);
				args.Add(colCar);
					
					// Damage is negative and grows with speed: own speed 20 against 10 gives -2,
					// then -2 more for the speed gap, then *0.3 with dmgCoef 1, i.e. -1.2.
					var dmg = (-car.rb.velocity.magnitude) * 0.1f;
					if(car.rb.velocity.magnitude > colCar.rb.velocity.magnitude) dmg -= ((car.rb.velocity.magnitude-colCar.rb.velocity.magnitude) * 0.2f);
					// Dropping onto a lower car adds half the downward closing speed.
					if(car.rb.position.y > colCar.rb.position.y && car.rb.velocity.y-colCar.rb.velocity.y < 0){
						dmg += (car.rb.velocity.y-colCar.rb.velocity.y)*0.5f;
						print("FALLING ONTOP DMG="+ ((car.rb.velocity.y-colCar.rb.velocity.y)*0.5f));
					}
				
				dmg = dmg * dmgCoef;
				
				dmg = dmg * 0.3f; // too much dmg
				
				print("CarDmgZone dmg= "+ dmg);
				
				args.Add(dmg);
				
				car.gameObject.SendMessage("doDamage", args);
					
				// Converts to the reported figure: -1.2 gives floor(-13) = -13, shown as CRUSH 13.
				dmg = Mathf.FloorToInt(-1 +(dmg*10) );
				g.informDmg((int)dmg, colCar.tf.position);
				g.inform("CRUSH  "+Mathf.Abs(dmg)+" !");
			}else{
				print("No Damage during SPAWN!");
			}
		}
	}
}
