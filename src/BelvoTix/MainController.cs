/*
 * Runs the lobby scene. Start resets the mode to None and spawns the hero marked IsBattle as a
 * display tank, and Update then moves it from joystick input every frame. SpawPlayer builds the
 * tank from its TankData prefab and level, hides its health bar and flag, shows the player name
 * and points the camera rig at it.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine;
using CnControls;
using ObteZo;

namespace BelvoTix
{
    public class MainController : MonoBehaviour
    {
        public GameObject character;

        private void Start()
        {
            GlobalManager.modeCategory = ModeCategory.None;
            SpawPlayer();
        }

        public void SpawPlayer()
        {
            // Destroying the old tank first lets SpawPlayer be called again to swap the shown tank
            // without leaving the previous one behind.
            if (character!=null)
            {
                Destroy(character);
            }
            var userData = GlobalManager.getUserData();
            UserHeroData myTank=userData.Heros.FirstOrDefault(a => a.IsBattle == true);
            TankData tankData=GameData.getSingleData<TankData>(myTank.ID);
            GameObject tanklPrefab= Resources.Load<GameObject>(tankData.Prefabs);
            character = Instantiate(tanklPrefab);
            Tank p1 = character.GetComponent<Tank>();
            p1.setData(tankData, 1, myTank.Level);
            p1.MoveSpeed = 350;
            p1.uiCanvas.transform.Find("Health").gameObject.SetActive(false);

            // The camera rig is found by name, and its follow target becomes the new tank's
            // transform.
            CameraFollow cf= GameObject.Find("CameraRig").GetComponent<CameraFollow>();
            if (cf != null)
            {
                cf.m_TankToFollowTransform = character.transform;
            }
            p1.nicName.text = ObteZowork.playerName;
            p1.flagImage.gameObject.SetActive(false);
        }

        void Update()
        {
            playerControl();
        }
        
        public void playerControl()
        {
            if (character)
            {
                Vector3 moveVelocity = new Vector3(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"));
                Tank masterTank= character.GetComponent<Tank>();
                // Input whose squared length is 0.001 or less counts as idle; for example, axes of
                // 0.02 each give 0.0008, so the tank stays put and its audio source is stopped.
                if (moveVelocity.sqrMagnitude>0.001f)
                {
                    masterTank.SenstiveMove(moveVelocity);
                }
                else if(masterTank!=null&&masterTank.audioSource!=null)
                {
                    masterTank.audioSource.Stop();
                }
            }
        }
    }
}
