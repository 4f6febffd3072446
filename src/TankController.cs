/*
 * Drives a player tank: it reads joystick and touch input to move the body, aim the cannon and
 * fire, applies bought upgrades and learned skills once at start, and tracks health, death and
 * respawn. Without a Multiplayer object it acts alone. With one, only the owning client reads
 * input and applies damage, while remote copies follow the position and directions received in
 * OnPhotonSerializeView. Health, death state and frag and death counts are shared through the
 * owner's player custom properties, and RPCs carry hits, deaths, explosions and respawns to every
 * client. In multiplayer a death hides the tank through Explode, and one-second coroutines later
 * move it to a spawn point, refill its lives and show it again.
 */
using UnityEngine;using UnityEngine.UI;using UnityEngine.EventSystems;using System.Collections;using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
public class TankController:Photon.MonoBehaviour{
public HealthBar MultiplayerHealthBar;
public string TankID=string.Empty;
public Transform body;
public Cannon cannon;
public GameObject explosionPrefab;
public GameObject RespawnSfx;
public int multiplayerDisplayHealth;
/// <summary>
/// Local health value; in multiplayer the Lifes property reads the owner's published
/// "Player.Health" instead.
/// </summary>
public float lifes;
public float livesMax=5;
/// <summary>
/// Multiplies every incoming hit in AddDamage; Skill_Armor subtracts from it, so 1 minus 0.2 leaves
/// 80% of each hit.
/// </summary>
public float damageOnArmorFactor=1;
public float criticalDamageFactor=0.25f;
public float vampireFactor=0.1f;
public float tankMoveSpeed=5.0f;
public float bodyRotationSpeed=10.0f;
public float cannonRotationSpeed=10.0f;
public Joystick leftJoystick;
public Joystick rightJoystick;
/// <summary>
/// Horizontal move direction, taken from the left joystick on the owner and from the stream on
/// remote copies; it drives both body rotation and rigidbody velocity.
/// </summary>
private Vector3 bodyDirection;
private Vector3 cannonDirection;
private DrawTankShadow TankShadow;
/// <summary>
/// In multiplayer this returns the owner's published health cut to an int, or 0 before any value
/// has been published.
/// </summary>
public float Lifes{get {
if(_multiplayer!=null){
return GetMultiplayerLifes();
}
return lifes;
}}
private PhotonView _networkView;
public PhotonView NetworkView{get {
if(_networkView==null){
_networkView=GetComponent<PhotonView>();
}
return _networkView;
}}
private Gameplay _gameplay;
private Gameplay Gameplay{get {
if(_gameplay==null){
_gameplay=GameObject.FindObjectOfType<Gameplay>();
}
return _gameplay;
}}
private bool _isDead;
/// <summary>
/// Every assignment, even of an unchanged value, runs OnDeathStateChange to toggle the shadow and
/// the floating health bar.
/// </summary>
private bool IsDead{get {
return _isDead;
}set {
_isDead=value;
OnDeathStateChange();
}}
/// <summary>
/// Gates input, movement and Explode; Explode clears it and RepawnRPC sets it again, separately
/// from the network-shared IsDead.
/// </summary>
private bool isAlive=true;
private LifeBar lifeBar;
public ObscuredInt Price;
private AdsBehaviour _ads;
private CameraFollow _cameraFollow;
private Multiplayer _multiplayer;
private Spawn _spawn;
private bl_HUDText _hUDRoot;
public bool AutoAim;
public LayerMask AutoAimLayerMask;
/// <summary>
/// Read from the "control_type" pref, default 1: mode 1 aims by tapping and hides the right
/// joystick; mode 2 aims with the right joystick and turns on auto-aim.
/// </summary>
private int _controlType;
public bool BlockedControl=false;
private PlayerHealthbar _healthBar;
void Start(){
TankShadow=GetComponent<DrawTankShadow>();
_multiplayer=GameObject.FindObjectOfType<Multiplayer>();
_healthBar=GameObject.FindObjectOfType<PlayerHealthbar>();
_ads=GameObject.FindObjectOfType<AdsBehaviour>();
_spawn=GameObject.FindObjectOfType<Spawn>();
_hUDRoot=GameObject.FindObjectOfType<bl_HUDText>();
if(_multiplayer==null||photonView.isMine){
_cameraFollow=GameObject.FindObjectOfType<CameraFollow>();
if(leftJoystick==null){
GameObject go=GameObject.Find("JoystickLeft");
if(go!=null){
leftJoystick=go.GetComponent<Joystick>();
}
}
if(rightJoystick==null){
GameObject go=GameObject.Find("JoystickRight");
if(go!=null){
rightJoystick=go.GetComponent<Joystick>();
}
}
if(_cameraFollow!=null){
_cameraFollow.target=this.transform;
}
}
// Remote copies lose their rigidbody, so their position comes only from the interpolation in
// Update, and their whole hierarchy goes to the Enemy layer.
if(_multiplayer!=null&&!photonView.isMine){
Destroy(this.rigidbody);
RecurseChangeLayer(this.transform);
}
// The local multiplayer tank zeroes its frag and death counts and starts at a random spawn point.
if(_multiplayer!=null&&photonView.isMine){
ClearMultiplayerStatistics();
RespawnLocaly();
}
lifeBar=FindObjectOfType<LifeBar>();
if(cannon!=null){
cannon.mainTank=this;
}
// Upgrades run before skills, so relative skill bonuses build on upgraded values: speed 5 becomes
// 5.5 after one SPEED upgrade, then 6.6 with a 0.2 speed skill.
CheckUpgrades();
LoadSkills();
_controlType=PlayerPrefs.GetInt("control_type",1);
AutoAim=_controlType==2;
if(AutoAim){
// Checks every 0.25 seconds after a 0.25 second delay; OnDestroy cancels it.
InvokeRepeating("AutoAimCheck",0.25f,0.25f);
}
if(_controlType==1&&rightJoystick!=null){
rightJoystick.gameObject.SetActive(false);
}
UpdateHealthbar();
if(MultiplayerHealthBar!=null){
// The floating bar shows only above remote tanks; the local player uses the screen health bar.
MultiplayerHealthBar.gameObject.SetActive(_multiplayer!=null&&!NetworkView.isMine);
if(_multiplayer!=null){
MultiplayerHealthBar.SetPlayerName(NetworkView.owner.name);
}
}
}
/// <summary>
/// Each skill is looked up by name and a missing one leaves the default. Speed grows by a
/// percentage of itself (5 with 0.1 gives 5.5); the other values have the level's percentage added
/// or subtracted directly.
/// </summary>
private void LoadSkills(){
SkillGainFirepower skillGainFirepower=(SkillGainFirepower)SkillSystem.Skill("Skill_Firepower");
if(skillGainFirepower!=null){
this.cannon.FirepowerAddive+=skillGainFirepower.GetProcentByLevel(skillGainFirepower.Level);
}
SkillSpeed skillSpeed=(SkillSpeed)SkillSystem.Skill("Skill_Speed");
if(skillSpeed!=null){
this.tankMoveSpeed+=this.tankMoveSpeed*skillSpeed.GetProcentByLevel(skillSpeed.Level);
}
SkillReloadSpeed skillReloadSpeed=(SkillReloadSpeed)SkillSystem.Skill("Skill_ReloadSpeed");
if(skillReloadSpeed!=null){
this.cannon.ReloadAddive-=skillReloadSpeed.GetProcentByLevel(skillReloadSpeed.Level);
}
SkillBlastFirepower skillBlastFirepower=(SkillBlastFirepower)SkillSystem.Skill("Skill_BlastFirepower");
if(skillBlastFirepower!=null){
this.cannon.BlastRangeFactor+=skillBlastFirepower.GetProcentByLevel(skillBlastFirepower.Level);
}
SkillArmor skillArmor=(SkillArmor)SkillSystem.Skill("Skill_Armor");
if(skillArmor!=null){
this.damageOnArmorFactor-=skillArmor.GetProcentByLevel(skillArmor.Level);
}
SkillVampire skillVampire=(SkillVampire)SkillSystem.Skill("Skill_Vampire");
if(skillVampire!=null){
this.vampireFactor+=skillVampire.GetProcentByLevel(skillVampire.Level);
}
SkillActiveProtection skillActiveProtection=(SkillActiveProtection)SkillSystem.Skill("Skill_ActiveProtection");
if(skillActiveProtection!=null){
int ammoCountByLevel=skillActiveProtection.GetAmmoCountByLevel(skillActiveProtection.Level);
ActivePRO activePRO=GetComponent<ActivePRO>();
if(activePRO!=null){
activePRO.LoadAmmo(ammoCountByLevel);
}
}
SkillActiveRepair skillActiveRepair=(SkillActiveRepair)SkillSystem.Skill("Skill_ActiveRepair");
if(skillActiveRepair!=null){
float procentByLevel=skillActiveRepair.GetProcentByLevel(skillActiveRepair.Level);
ActiveRepair activeRepair=GetComponent<ActiveRepair>();
if(activeRepair!=null){
activeRepair.SetRepairForce(procentByLevel);
}
}
// The cannon gets a critical factor only when the skill exists at a level above 0. A level-0 skill
// still raises criticalDamageFactor, but the cannon's factor ends up 0.
bool criticalDamageLearned=false;
SkillCriticalDamage skillCriticalDamage=(SkillCriticalDamage)SkillSystem.Skill("Skill_CriticalDamage");
if(skillCriticalDamage!=null){
this.criticalDamageFactor+=skillCriticalDamage.GetProcentByLevel(skillCriticalDamage.Level);
criticalDamageLearned=skillCriticalDamage.Level>0;
this.cannon.CriticalFactor=this.criticalDamageFactor;
}
if(!criticalDamageLearned){
this.cannon.CriticalFactor=0;
}
}
/// <summary>
/// Applies each shop upgrade whose required tank list holds this TankID and that is owned for this
/// tank. An empty TankID skips all upgrades; a missing Shop throws.
/// </summary>
private void CheckUpgrades(){
if(TankID==string.Empty){
Debug.Log("Tank is null return");
return;
}
Shop shop=GameObject.FindObjectOfType<Shop>();
if(shop==null){
throw new System.NullReferenceException("shop is null");
}
foreach(ShopItemUpgrade current in shop.UpgradesList){
if(current==null){
continue;
}
bool fitsThisTank=false;
string[] requairedTankId=current.RequairedTankId.ToArray();
for(int i=0;i<requairedTankId.Length;i++){
if(requairedTankId[i]==TankID){
fitsThisTank=true;
break;
}
}
if(!fitsThisTank){
continue;
}
// Ownership is checked under "_" plus TankID, so one upgrade item is owned separately per tank.
if(!current.HaveThisItem("_"+TankID)){
continue;
}
Debug.Log("ACTIVATED: "+current.Id);
switch(current.Behaviour){
case ShopItemUpgrade.UpgradeBehaviour.HEALTH:
// Each health upgrade adds 10% truncated plus one and refills health: 5 gives 5.5, then 5, then 6;
// a second gives 6.6, then 6, then 7.
livesMax=(int)(livesMax*1.10f)+1;
lifes=livesMax;
break;
case ShopItemUpgrade.UpgradeBehaviour.SPEED:
// Speed upgrades compound: two of them take 5 to 5.5 and then 6.05.
tankMoveSpeed=tankMoveSpeed*1.10f;
break;
case ShopItemUpgrade.UpgradeBehaviour.CHANGEWEAPON:
if(current.RefabToReplace!=null){
if(cannon!=null){
cannon.bulletPrefab=current.RefabToReplace;
}
else{
Debug.LogError("CAnnon is null");
}
}
else{
Debug.LogError("No prefab to replace");
}
break;
case ShopItemUpgrade.UpgradeBehaviour.CHANGEAUTOWEAPON:
ReplaceAutoWeaponProjectile(transform,current.RefabToReplace, current.BehaviourTarget);
break;
case ShopItemUpgrade.UpgradeBehaviour.REPLACEFIRECOUNT:
ReplaceAutoWeaponFireCount(transform,current.IntToReplace);
break;
case ShopItemUpgrade.UpgradeBehaviour.CHANGEMINEWEAPONFIRECOUNT:
cannon.fireCount=current.IntToReplace;
break;
case ShopItemUpgrade.UpgradeBehaviour.UNHIDEOBJECTBYNAME:
UnhideObjectByName(transform,current.StringToReplace);
break;
}
}
}
/// <summary>
/// Depth-first search: a matching child is activated and the scan of that level stops, so later
/// siblings and the match's own children are not searched. Children before the match are searched
/// recursively.
/// </summary>
private void UnhideObjectByName(Transform transform, string objectName)
{
foreach(Transform child in transform){
if(child.name==objectName){
child.gameObject.SetActive(true);
break;
}
else{
UnhideObjectByName(child,objectName);
}
}
}
/// <summary>
/// Sets the fire count on every AutoCannon among the descendants of the given transform, but not on
/// the transform itself.
/// </summary>
private void ReplaceAutoWeaponFireCount(Transform transform, int fireCount)
{
foreach(Transform child in transform){
AutoCannon autoCannon=child.gameObject.GetComponent<AutoCannon>();
if(autoCannon!=null){
autoCannon.fireCount=fireCount;
}
ReplaceAutoWeaponFireCount(child,fireCount);
}
}
/// <summary>
/// BOUNCETURRETS changes only Bounce cannons and HOMINGMISSILE only homing-missile cannons; any
/// other target swaps the projectile on every AutoCannon below the given transform.
/// </summary>
private void ReplaceAutoWeaponProjectile(Transform transform, GameObject projectile, ShopItemUpgrade.UpgradeBehaviourTarget target)
{
foreach(Transform child in transform){
AutoCannon autoCannon=child.gameObject.GetComponent<AutoCannon>();
if(autoCannon!=null){
switch(target){
case ShopItemUpgrade.UpgradeBehaviourTarget.BOUNCETURRETS:
if(autoCannon.bulletType!=AutoCannon.BulletType.Bounce){
break;
}
else{
autoCannon.bulletPrefab=projectile;
}
break;
case ShopItemUpgrade.UpgradeBehaviourTarget.HOMINGMISSILE:
if(autoCannon.bulletType!=AutoCannon.BulletType.HomingMissile){
break;
}
else{
autoCannon.bulletPrefab=projectile;
}
break;
default:
autoCannon.bulletPrefab=projectile;
break;
}
}
ReplaceAutoWeaponProjectile(child,projectile,target);
}
}
void OnDestroy(){
CancelInvoke();
}
private void RecurseChangeLayer(Transform trans){
gameObject.layer=LayerMask.NameToLayer("Enemy");
foreach(Transform child in trans){
child.gameObject.layer=LayerMask.NameToLayer("Enemy");
RecurseChangeLayer(child);
}
}
/// <summary>
/// The owner writes position, body direction and cannon direction, and readers must take them back
/// in the same order. Every copy then refreshes its displayed health from the owner's properties.
/// </summary>
void OnPhotonSerializeView(PhotonStream stream,PhotonMessageInfo info){
if(stream.isWriting){
stream.SendNext(transform.position);
stream.SendNext(bodyDirection);
stream.SendNext(cannonDirection);
}
else{
correctPlayerPos=(Vector3)stream.ReceiveNext();
bodyDirection=(Vector3)stream.ReceiveNext();
cannonDirection=(Vector3)stream.ReceiveNext();
}
PhotonPlayer owner=NetworkView.owner;
ExitGames.Client.Photon.Hashtable customProperties=owner.customProperties;
if(customProperties.ContainsKey("Player.Health")){
multiplayerDisplayHealth=(int)System.Convert.ToSingle(customProperties["Player.Health"]);
}
if(!NetworkView.isMine){
if(customProperties.ContainsKey("Player.State")){
// Remote copies take their death state from the owner's "Player.State"; the setter then updates
// the shadow and the floating bar.
IsDead=(bool)customProperties["Player.State"];
}
}
}
void Update(){
if(_multiplayer==null||photonView.isMine){
// While the game state is None, the tank is dead or control is blocked, no input is read and the
// tank does not rotate.
if((this.Gameplay.getGameState()==Gameplay.GameState.None)||(!isAlive)||BlockedControl){
return;
}
bodyDirection=getDirectionFromJoystick(leftJoystick);
if(PlayerPrefs.GetInt("control_type",1)==2){
cannonDirection=getDirectionFromJoystick(rightJoystick).normalized;
RotateToDirection(cannon.transform,cannonDirection, cannonRotationSpeed);
}
// Touches on a joystick are skipped, and the loop stops at the first touch that fires, so at most
// one shot is fired per frame.
foreach(Touch touch in Input.touches){
if(isJoystickTouched(touch.position))
continue;
bool fires=false;
// SingleTouch fires only when a touch begins; AllTime also fires while it moves and when it ends.
switch(cannon.TouchControl){
case Cannon.CannonTouchControl.SingleTouch:
fires=(touch.phase==TouchPhase.Began&&isAlive);
break;
case Cannon.CannonTouchControl.AllTime:
fires=((touch.phase==TouchPhase.Moved||touch.phase==TouchPhase.Began||touch.phase==TouchPhase.Ended)&&isAlive);
break;
}
if(fires){
// In tap-aim mode the cannon snaps to face the tapped point on the tank's ground plane.
if(_controlType==1){
cannonDirection=getCannonDirection(touch.position);
cannon.transform.rotation=Quaternion.LookRotation(cannonDirection);
}
if(cannon.bulletType!=Cannon.BulletType.MortarBomb){
cannon.Fire();
}
else{
// Mortar bombs are aimed at the tapped ground point instead of straight ahead.
cannon.Fire(getWorldPoint(touch.position), false);
}
break;
}
}
RotateToDirection(body,bodyDirection,bodyRotationSpeed);
}
else{
RotateToDirection(cannon.transform,cannonDirection, cannonRotationSpeed);
// Each frame the remote copy covers 5 × deltaTime of the remaining gap, about 8% at 60 frames per
// second, so it eases toward the received position.
transform.position=Vector3.Lerp(transform.position, this.correctPlayerPos, Time.deltaTime * 5);
RotateToDirection(body,bodyDirection,bodyRotationSpeed);
}
}
private Vector3 correctPlayerPos;
private Quaternion correctPlayerRot;
/// <summary>
/// Casts an unlimited ray straight out of the cannon against AutoAimLayerMask, and fires when the
/// first hit has the "Enemy" tag.
/// </summary>
void  AutoAimCheck(){
if(AutoAim){
RaycastHit hit;
if(Physics.Raycast(cannon.transform.position, cannon.transform.TransformDirection(Vector3.forward), out hit, Mathf.Infinity, AutoAimLayerMask)){
if(hit.collider!=null&&hit.collider.tag=="Enemy"){
if(cannon.bulletType!=Cannon.BulletType.MortarBomb){
cannon.Fire();
}
else{
cannon.Fire(hit.collider.transform.position, false);
}
}
}
}
}
/// <summary>
/// Multiplayer only: the hit tank's view receives YouHited on every client, but only its owner
/// applies the damage.
/// </summary>
public void OnHitPlayer(TankController hitedPlayer){
if(_multiplayer!=null){
if(hitedPlayer==null){
throw new System.Exception("hited player is null");
}
Debug.Log(hitedPlayer.transform.root.gameObject.name);
hitedPlayer.NetworkView.RPC("YouHited",PhotonTargets.All,hitedPlayer.NetworkView.viewID,NetworkView.viewID);
}
}
/// <summary>
/// The owner asks the other clients to run Fire, which fires the projectile on their copy of the
/// tank.
/// </summary>
public void FireEvent(){
if(_multiplayer!=null&&photonView.isMine){
photonView.RPC("Fire",PhotonTargets.Others);
}
}
[PunRPC]public void Fire(){
Debug.Log("Fire");
cannon.FireProjectile(true);
}
/// <summary>
/// Each network hit deals a fixed 1.0 before the armor factor. The viewId check skips calls aimed
/// at another view.
/// </summary>
[PunRPC]public void YouHited(int viewId, int killerViewId){
if(NetworkView.isMine){
if(NetworkView.viewID!=viewId){
return;
}
AddDamage(1.0f,false,viewId,killerViewId);
}
}
/// <summary>
/// The owner's velocity is direction × speed × deltaTime, which inside FixedUpdate is the fixed
/// step: offset 1, speed 5 and step 0.02 give 0.1. A dead tank is held still.
/// </summary>
void FixedUpdate(){
if(_multiplayer==null||photonView.isMine){
if(this.rigidbody==null||BlockedControl){
return;
}
if(isAlive){
this.rigidbody.velocity=bodyDirection*tankMoveSpeed*Time.deltaTime;
}
else{
this.rigidbody.velocity=Vector3.zero;
}
}
}
private Vector3 getBodyDirection(){
float xDir=Input.GetAxis("Horizontal");
float zDir=Input.GetAxis("Vertical");
Vector3 tankDirection=new Vector3(xDir,0,zDir);
return tankDirection.normalized;
}
/// <summary>
/// The target point lies on a horizontal plane at the tank's height, so the result has no vertical
/// part and is not normalized.
/// </summary>
private Vector3 getCannonDirection(Vector3 target){
Vector3 targetWorldPoint=getWorldPoint(target);
return targetWorldPoint-transform.position;
}
/// <summary>
/// Intersects the screen ray with the horizontal plane through the tank, and returns Vector3.zero
/// when the ray misses that plane.
/// </summary>
private Vector3 getWorldPoint(Vector3 screenPoint){
Ray ray=Camera.main.ScreenPointToRay(screenPoint);
Plane plane=new Plane(Vector3.up,transform.position);
float distance=0.0f;
if(plane.Raycast(ray, out distance)){
return ray.GetPoint(distance);
}
return Vector3.zero;
}
/// <summary>
/// Zero directions are skipped because LookRotation needs a nonzero vector. With speed 10 at 60
/// frames per second, each frame turns about 16% of the remaining angle.
/// </summary>
private void RotateToDirection(Transform _transform,Vector3 direction,float rotationSpeed){
if(direction!=Vector3.zero){
Quaternion targetRot=Quaternion.LookRotation(direction);
_transform.rotation=Quaternion.Slerp(_transform.rotation,targetRot,rotationSpeed*Time.deltaTime);
}
}
/// <summary>
/// Maps the joystick's x and y offset onto world x and z, and returns zero while the stick is idle.
/// </summary>
private Vector3 getDirectionFromJoystick(Joystick joystick){
if(joystick.isMoving){
float xDir=joystick.offset.x;
float zDir=joystick.offset.y;
Vector3 direction=new Vector3(xDir,0,zDir);
return direction;
}
return Vector3.zero;
}
/// <summary>
/// Raycasts the UI at the touch point and reports true if any hit object is tagged "Joystick".
/// </summary>
private bool isJoystickTouched(Vector3 touchPosition){
PointerEventData eventDataCurrentPosition=new PointerEventData(EventSystem.current);
eventDataCurrentPosition.position=new Vector2(touchPosition.x,touchPosition.y);
List<RaycastResult> results=new List<RaycastResult>();
EventSystem.current.RaycastAll(eventDataCurrentPosition,results);
foreach(RaycastResult result in results){
if(result.gameObject.tag=="Joystick"){
return true;
}
}
return false;
}
private void UpdateHealthbar(){
if(_multiplayer==null||NetworkView.isMine){
_healthBar.SetMainTank(this);
}
this.UpdateNetworkHealth();
}
/// <summary>
/// Only the owner publishes health; the float is stored under "Player.Health" and the int copy
/// feeds the local display.
/// </summary>
private void UpdateNetworkHealth(){
if(_multiplayer==null)
return;
if(!NetworkView.isMine)
return;
PhotonPlayer player=PhotonNetwork.player;
ExitGames.Client.Photon.Hashtable hash=player.customProperties;
if(!hash.ContainsKey("Player.Health")){
hash.Add("Player.Health",lifes);
}
else{
hash["Player.Health"]=this.lifes;
}
multiplayerDisplayHealth=(int)lifes;
player.SetCustomProperties(hash);
}
private int GetMultiplayerLifes(){
PhotonPlayer player=NetworkView.owner;
ExitGames.Client.Photon.Hashtable hash=player.customProperties;
if(hash.ContainsKey("Player.Health")){
return (int)System.Convert.ToSingle(hash["Player.Health"]);
}
else{
return 0;
}
}
/// <summary>
/// Remote copies ignore damage, so only the owner changes health. Damage is power × armor factor,
/// e.g. 1 × 0.8 = 0.8, shown as floating text that is larger and yellow when critical.
/// </summary>
public void AddDamage(float power,bool critical,int viewID=-1,int killerViewId=-1){
if(_multiplayer!=null&&!NetworkView.isMine)
return;
var damage=power*damageOnArmorFactor;
lifes-=damage;
UpdateLifes();
if(_hUDRoot!=null){
_hUDRoot.NewText("-"+damage.ToString(),body.transform,critical?Color.yellow:Color.red,critical?24:16,60,-1,2.2f,bl_Guidance.LeftDown);
}
// Hits after health reaches zero land here again; the IsDead guard in OnDeath and the isAlive
// guard in Explode keep the death from repeating.
if(lifes<=0){
if(_multiplayer==null){
this.Gameplay.SetGameOver(false, 1.5f);
}
else{
PhotonView killer=PhotonView.Find(killerViewId);
PhotonView killed=PhotonView.Find(viewID);
// If either view is not found, only an error is logged and no death is scored, but the tank still
// explodes.
if(killed!=null&&killer!=null){
OnDeath(killed.owner.ID,killer.owner.ID);
}
else{
Debug.LogError("cant find player: "+viewID);
}
}
if(_multiplayer!=null){
this.OnExplode();
}
else{
this.Explode();
}
}
}
/// <summary>
/// The owner runs this first: it marks the tank dead, relays the call to the other clients, starts
/// the respawn and scores the death. The other clients only clear the damage text and shake the
/// camera.
/// </summary>
[PunRPC]void OnDeath(int playerId,int killerId){
if(IsDead)
return;
this.IsDead=true;
PhotonPlayer killer=PhotonPlayer.Find(killerId);
if(NetworkView.isMine){
NetworkView.RPC("OnDeath",PhotonTargets.Others,playerId,killerId);
RespawnCall();
ScoreDeath();
// A self-kill counts as a death but gives no frag.
if(playerId!=killerId){
ScoreFragTo(killer);
}
UpdateNetworkDeath();
if(PlayerInfo.instance!=null){
PlayerInfo.instance.IncrementAndSave("Deaths", 1, true);
}
}
if(_hUDRoot!=null){
_hUDRoot.RemoveTextOnThisTransform(this.body.transform);
}
_CameraShake cameraShake=FindObjectOfType<_CameraShake>();
if(cameraShake!=null){
cameraShake.DoShake(1,new Vector3(1.0f,1.0f,1.0f),new Vector3(0.2f,0.2f,0.2f),0.1f,10.0f,0.1f,1.0f,false);
}
}
private void UpdateNetworkDeath(){
if(_multiplayer==null)
return;
if(!NetworkView.isMine)
return;
PhotonPlayer player=PhotonNetwork.player;
ExitGames.Client.Photon.Hashtable hash=player.customProperties;
if(!hash.ContainsKey("Player.State")){
hash.Add("Player.State",IsDead);
}
else{
hash["Player.State"]=IsDead;
}
player.SetCustomProperties(hash);
}
private void OnDeathStateChange(){
if(TankShadow!=null){
TankShadow.enabled=!IsDead;
}
if(MultiplayerHealthBar!=null&&MultiplayerHealthBar.canvasGroup!=null){
MultiplayerHealthBar.canvasGroup.gameObject.SetActive(!IsDead&&!NetworkView.isMine);
}
}
void ScoreDeath(){
ScoreTo(NetworkView.owner,"Player.DeathCount",1);
}
void ScoreFragTo(PhotonPlayer killer){
ScoreTo(killer,"Player.FragCount",1);
GetNewFrag(killer);
}
/// <summary>
/// Read, change and write of one player property; a missing key starts at the points given.
/// </summary>
void ScoreTo(PhotonPlayer player,string scoreName,int points){
if(player!=null){
ExitGames.Client.Photon.Hashtable hash=player.customProperties;
if(!hash.ContainsKey(scoreName)){
hash.Add(scoreName,points);
}
else{
hash[scoreName]=(int)hash[scoreName]+points;
}
player.SetCustomProperties(hash);
}
}
private void ClearMultiplayerStatistics(){
ExitGames.Client.Photon.Hashtable hash=PhotonNetwork.player.customProperties;
hash["Player.FragCount"]=0;
hash["Player.DeathCount"]=0;
PhotonNetwork.player.SetCustomProperties(hash);
}
/// <summary>
/// The dead tank's owner broadcasts the killer's ID; only the client where that player is local
/// adds the frag and saves the kill.
/// </summary>
public void GetNewFrag(PhotonPlayer player){
if(_multiplayer!=null&&photonView.isMine){
photonView.RPC("AddSelfFrag",PhotonTargets.All,player.ID);
}
}
[PunRPC]public void AddSelfFrag(int playerId){
PhotonPlayer player=PhotonPlayer.Find(playerId);
if(player!=null&&player.isLocal){
Debug.Log("AddSelfFrag");
if(Gameplay!=null){
Gameplay.AddFrags(1);
}
if(PlayerInfo.instance!=null){
PlayerInfo.instance.IncrementAndSave("Kills", 1, true);
}
}
}
private void MarkForFrag(){
Debug.LogError("Send frag");
_gameplay.AddFrags(1);
}
/// <summary>
/// Two one-second timers run side by side: one moves the tank to a spawn point and refills its
/// lives, the other broadcasts RepawnRPC, which shows the tank one second later.
/// </summary>
private void RespawnCall(){
RespawnProcess();
StartCoroutine(RespawnLocalyCorutine());
}
public void RepairTank(){
lifes=livesMax;
UpdateLifes();
}
/// <summary>
/// Healing is capped at livesMax.
/// </summary>
public void RepairTank(float value){
lifes+=value;
if(lifes>=livesMax){
lifes=livesMax;
}
UpdateLifes();
}
/// <summary>
/// Resets the life bar and then hides lives by the rounded-up health, so 2.2 counts as 3.
/// </summary>
private void UpdateLifes(){
this.UpdateNetworkHealth();
if(lifeBar!=null){
lifeBar.ResetLives();
lifeBar.HideLife(Mathf.CeilToInt(lifes));
}
}
IEnumerator  RespawnLocalyCorutine(){
yield return new WaitForSeconds(1.0f);
RespawnLocaly();
lifes=livesMax;
this.UpdateNetworkHealth();
if(lifeBar!=null){
lifeBar.ResetLives();
}
}
private void RespawnProcess(){
StartCoroutine(RespawnCorutine());
}
IEnumerator RespawnCorutine(){
yield return new WaitForSeconds(1.0f);
Respawn();
}
private void RespawnLocaly(){
Transform spawnPoint=_spawn.GetRandomSpawn();
if(spawnPoint!=null){
transform.position=spawnPoint.position;
}
}
private void Respawn(){
if(_multiplayer!=null){
photonView.RPC("RepawnRPC",PhotonTargets.All);
}
else{
RepawnRPC(null);
}
}
/// <summary>
/// Runs on every client and revives each tank owned by the RPC sender: the flag and collider at
/// once, the renderers after one more second.
/// </summary>
[PunRPC]private void RepawnRPC(PhotonMessageInfo info){
TankController[] players=FindObjectsOfType<TankController>();
foreach(TankController tank in players){
if(info.sender.ID==tank.photonView.owner.ID){
tank.isAlive=true;
tank.body.GetComponent<Collider>().enabled=true;
StartCoroutine(ShowRender(tank.transform));
}
}
}
IEnumerator ShowRender(Transform t){
yield return new WaitForSeconds(1.0f);
ShowRenderState(t);
}
/// <summary>
/// Clears the death flag, publishes it when this is the owner, plays the respawn effect as a child
/// of the tank and turns every renderer back on.
/// </summary>
private void ShowRenderState(Transform t){
IsDead=false;
if(NetworkView.isMine){
UpdateNetworkDeath();
}
if(RespawnSfx!=null){
GameObject respawnEffect=Instantiate(RespawnSfx,this.transform.position,this.transform.rotation) as GameObject;
respawnEffect.transform.SetParent(transform);
}
Renderer[] renderers=t.GetComponentsInChildren<Renderer>();
foreach(Renderer render in renderers){
render.enabled=true;
}
}
/// <summary>
/// Each client then explodes the tanks owned by the player who sent the RPC.
/// </summary>
private void OnExplode(){
int ownerId=photonView.owner.ID;
photonView.RPC("PlayerExplodeEffect",PhotonTargets.All,ownerId);
}
[PunRPC]public void PlayerExplodeEffect(int killedId,PhotonMessageInfo info){
TankController[] tanks=FindObjectsOfType<TankController>();
foreach(TankController tank in tanks){
if(info.sender==tank.photonView.owner){
tank.Explode();
}
}
}
/// <summary>
/// Runs at most once per life because isAlive is cleared first. It plays the sound if enabled,
/// turns off the body collider and every renderer, and spawns an explosion that is removed after
/// two seconds.
/// </summary>
private void Explode(){
if(!isAlive){
return;
}
isAlive=false;
if(GetComponent<AudioSource>()!=null){
if(PlayerPrefs.GetInt("sound_enabled",1)==1){
GetComponent<AudioSource>().Play();
}
}
body.GetComponent<Collider>().enabled=false;
Renderer[] renderers=this.GetComponentsInChildren<Renderer>();
foreach(Renderer renderer in renderers){
renderer.enabled=false;
}
GameObject explosionEffect=(GameObject)Instantiate(explosionPrefab,transform.position,Quaternion.identity);
Destroy(explosionEffect,2.0f);
}
public bool IsAlive(){
return isAlive;
}}
