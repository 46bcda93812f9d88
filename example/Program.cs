using UnityEngine;
using UnityEngine.UI;

// The start: plays Intro -> Loading -> Menu -> the level, drives into a pickup, crashes into a cop
// and runs through game over to the end screen, printing the game's own log.
Scenes.Register();
Application.LoadLevel("Intro");
Engine.Step();
ServerManager.Instance.ServerPath = PromoServer.Start() + "adz/_call.php?game=";
Engine.Run(1);

UtilityManager.Instance.LoadScene("Loading");
Engine.Run(1);
Button promo = GameObject.FindGameObjectWithTag("PromoBt").GetComponent<Button>();
Debug.Log("== " + Application.loadedLevelName + ": promo picture " + promo.GetComponent<Image>().sprite.texture.width + " px wide; click:");
promo.onClick.Invoke();

GameManager.NextScene = "Level";
UtilityManager.Instance.LoadScene("Loading");
Engine.Run(4);
GameObject car = GameObject.Find("Player");
Debug.Log("== " + Application.loadedLevelName + ": clock " + GameObject.Find("TimeText").GetComponent<Text>().text + "; the car drives into a pickup");
GameObject.Find("money 0").SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
Debug.Log("== money " + GameManager.Money + "; the car crashes into a cop");
SmartAICar cop = Object.FindObjectOfType(typeof(SmartAICar)) as SmartAICar;
car.SendMessage("OnCollisionEnter", new Collision { gameObject = cop.gameObject, relativeVelocity = new Vector3(0, 0, 120) });
Engine.Run(12);
Debug.Log("== end screen open: " + GameObject.Find("EndScreen").activeSelf + "; time on TV " + GameObject.Find("TvText").GetComponent<Text>().text + "; games played " + GameManager.NbGamePlayed);
