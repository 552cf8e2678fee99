/*
 * Records, per scene, which tasks, zooms and portals are still open, and searches that record to
 * decide where the player should go next. RewriteGameInfo stores a scene's state as a LevelInfo
 * keyed by its GameObject name, plus readyToPlay for minigames. Candidate, MapCandidate,
 * InventoryZoomCandidate, IsSceneComplete and IsConnected follow zooms and portals recursively.
 * VisitedCandidates is their shared guard: GetLevelInfo adds each scene it finds, and a scene
 * already in the set answers false, so a search stops on loops. destName keeps the scene of the
 * first hit.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public static class GlobalHint
{
	/// <summary>
	/// Assigned only while null, so it keeps the first scene set during a search. Both reset
	/// methods clear it.
	/// </summary>
	static public string destName; //for popup

	static private string m_hintDestinationName = null;
	static private bool m_needCollectGameInfo = false;
	static private GlobalHintData s_currentGHD = null;

	public static string hintDestinationName
	{
		get {return m_hintDestinationName;}
		set {m_hintDestinationName = value;}
	}

	/// <summary>
	/// Uses the current profile's data when a profile exists. Otherwise it uses a lazily created
	/// static instance that is kept separate from any profile's data.
	/// </summary>
	public static GlobalHintData CurrentGHD
	{
		get
		{
			if (Profiles.current != null) {
				return Profiles.current.GlobalHintData;
			} else {
				if (s_currentGHD == null) {
					s_currentGHD = new GlobalHintData();
					return s_currentGHD;
				}
				return s_currentGHD;
			}
		}
	}

	public static bool NeedCollectGameInfo
	{
		get { return m_needCollectGameInfo; }
		set { m_needCollectGameInfo = value; }
	}

	/// <summary>
	/// True while collecting is switched on, or once any scene info exists. The register and
	/// rewrite methods write nothing while this is false.
	/// </summary>
	public static bool Available
	{
		get {
			if (m_needCollectGameInfo) {
				return true;
			}
			return CurrentGHD.GameInfo.Count > 0;
		}
	}

	public static void ShowLogIfNeeded(string message)
	{
		if (m_needCollectGameInfo) {
			Debug.Log(message);
		}
	}

	public static void RegisterMiniQuestInfo(string sceneName, string objectName, string readyStateName, bool readyStateValue = true)
	{
		if (Available)
		{
			ShowLogIfNeeded("+add miniquest info");
			MiniQuestsInfo info;
			info = new MiniQuestsInfo();
			info.objectName = objectName;
			info.readyStateName = readyStateName;
			info.readyStateValue = readyStateValue;

			// The first entry for a scene creates its list. Later entries are appended unless the
			// list's Contains, which uses MiniQuestsInfo's equality, already finds them.
			if (!CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName)) {
				var list = new List<MiniQuestsInfo>();
				list.Add(info);
				CurrentGHD.MiniQuestsInfo.Add(sceneName, list);
			} else {
				if (!CurrentGHD.MiniQuestsInfo[sceneName].Contains(info)) {
					CurrentGHD.MiniQuestsInfo[sceneName].Add(info);
				}
			}
		}
	}

	/// <summary>
	/// Returns null, not an empty list, for an unknown scene.
	/// </summary>
	public static List<MiniQuestsInfo> GetMiniQuestsInfo(string sceneName)
	{
		if (CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName)) {
			return CurrentGHD.MiniQuestsInfo[sceneName];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Starts a search with sceneName already marked as visited, so recursion never re-enters it.
	/// </summary>
	public static void ReloadVisitedCandidate(string sceneName)
	{
		destName = null;
		CurrentGHD.VisitedCandidates.Clear();
		CurrentGHD.VisitedCandidates.Add(sceneName);
	}

	/// <summary>
	/// Empties the visited set, so the next search may enter every scene again.
	/// </summary>
	public static void ClearVisitedCandidates()
	{
		destName = null;
		CurrentGHD.VisitedCandidates.Clear();
	}

	/// <summary>
	/// Side effect: a found scene is marked as visited, which is what makes later candidate calls
	/// on it return false.
	/// </summary>
	public static LevelInfo GetLevelInfo(string levelName)
	{
		if (CurrentGHD.GameInfo.ContainsKey(levelName)) {
			CurrentGHD.VisitedCandidates.Add(levelName);
			return CurrentGHD.GameInfo[levelName];
		} else {
			ShowLogIfNeeded("no info about "+levelName);
			return null;
		}
	}

	/// <summary>
	/// Null means no minigame state was recorded under this name, which is different from a
	/// recorded false.
	/// </summary>
	public static bool? GetMGReadyState(string mgName)
	{
		if (CurrentGHD.MGReadyStatesInfo.ContainsKey(mgName)) {
			return CurrentGHD.MGReadyStatesInfo[mgName];
		}
		return null;
	}

	public static bool IsSceneNeededVisit(string sceneName)
	{
		// Only the presence of the key counts, not its value.
		if (GameState.Has(sceneName+"_is_needed_visit")) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks in a fixed order and returns at the first hit: usable apply-tool tasks, open
	/// find-tool tasks, miniquests whose state matches, then zooms and portals by recursion. The
	/// recursive call runs before this scene's own destName assignment, so the deepest hit wins.
	/// For example, if A has a portal to B and B has an open tool task, Candidate(A) calls
	/// Candidate(B), which sets destName to B, and A then leaves it unchanged.
	/// </summary>
	public static bool Candidate(string sceneName)
	{
		Debug.Log("running candidate for "+sceneName);
		if (CurrentGHD.VisitedCandidates.Contains(sceneName)) {
			Debug.Log("returning false on start");
			return false;
		}

		bool candidate = false;
		LevelInfo li = GetLevelInfo(sceneName);

		if (li == null) {
			return candidate;
		}

		if (li.ApplyToolTasks.Count > 0) {
			foreach (var info in li.ApplyToolTasks) {
				if (info.available) {
					// A tool counts as usable when it has no pieces (pieces <= 1) or all its
					// pieces are found, e.g. 3 of 3. The break leaves only this tool loop; the
					// outer loop goes on, but candidate stays true.
					foreach (var tool in Tools.GetAllAlive()) {
						if (info.toolName == tool.name) {
							if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces) {
								if (GlobalHint.destName == null) {
									GlobalHint.destName = sceneName;
								}
								Debug.Log("candidate "+sceneName+" have apply tool tasks");
								candidate = true;
								break;
							}
						}
					}
				}
			}

			if (candidate) {
				return candidate;
			}
		}


		if (li.ToolTasks.Count > 0) {
			foreach (var info in li.ToolTasks) {
				if (info.available) {
					if (GlobalHint.destName == null) {
						GlobalHint.destName = sceneName;
					}
					Debug.Log("candidate "+sceneName+" have find tool tasks");
					candidate = true;
					break;
				}
			}

			if (candidate) {
				return candidate;
			}
		}

		Debug.Log("scan mq for "+sceneName);

		if (CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName)) {
			foreach (var info in CurrentGHD.MiniQuestsInfo[sceneName]) {
				// A missing state reads as false, so an entry with readyStateValue false matches
				// until that state is set.
				if (((bool)GameState.Get(info.readyStateName, false)) == info.readyStateValue) {
					if (GlobalHint.destName == null) {
						GlobalHint.destName = sceneName;
					}
					Debug.Log("candidate "+sceneName+" have miniquests");
					candidate = true;
					break;
				}
			}

			if (candidate) {
				return candidate;
			}
		}

		//Check zooms on current scene
		if (li.Zooms.Count > 0) {
			foreach (var info in li.Zooms) {
				if (info.available) {

					// A zoom also counts when GameState flags it as needing a visit, even if
					// nothing inside it is open.
					if (Candidate(info.zoomName) || IsSceneNeededVisit(info.zoomName)) {
						if (GlobalHint.destName == null) {
							GlobalHint.destName = sceneName;
						}
						candidate = true;
						break;
					}
				}
			}

			if (candidate) {
				return candidate;
			}
		}

		//Check portals on current scene
		if (li.Portals.Count > 0) {
			foreach (var info in li.Portals) {
				if (info.available) {
					//Если это мг, то учитываем MGReadyState в дополнение к обычной проверке кандидата
					if (info.levelName.Contains("_mg_")) {
						//Если просто проверка кандидата вернула true, то все ок
						if (Candidate(info.levelName) || IsSceneNeededVisit(info.levelName)) {
							if (GlobalHint.destName == null) {
								GlobalHint.destName = sceneName;
							}
							Debug.Log("candidate "+sceneName+" have MG portals");
							candidate = true;
							break;
						}

						//Если GetMGReadyState вернул ненул, то нам надо проверить, готов ли этот МГ
						if (GetMGReadyState(info.levelName) != null) {
							if (GetMGReadyState(info.levelName).Value) {
								if (GlobalHint.destName == null) {
									GlobalHint.destName = sceneName;
								}
								candidate = true;
								break;
							}
						}
					} else {
						if (Candidate(info.levelName) || IsSceneNeededVisit(info.levelName)) {
							if (GlobalHint.destName == null) {
								GlobalHint.destName = sceneName;
							}
							Debug.Log("candidate "+sceneName+" have portals");
							candidate = true;
							break;
						}
					}
				}
			}
		}

		if (candidate) {
			return candidate;
		}

		return candidate;
	}

	/// <summary>
	/// Follows the same order as Candidate, with four differences. Recursion stays in MapCandidate.
	/// Portals are followed only for minigame or "_ho" names. A portal hit does not set destName.
	/// At the end, a scene whose own recorded minigame state is ready counts as a candidate.
	/// </summary>
	public static bool MapCandidate(string sceneName)
	{
		Debug.Log("running map candidate for "+sceneName);
		if (CurrentGHD.VisitedCandidates.Contains(sceneName)) {
			Debug.Log("returning false on start");
			return false;
		}

		bool candidate = false;
		LevelInfo li = GetLevelInfo(sceneName);

		if (li == null) {
			return candidate;
		}

		Debug.Log("li.ApplyToolTasks.Count = "+li.ApplyToolTasks.Count);

		if (li.ApplyToolTasks.Count > 0) {
			foreach (var info in li.ApplyToolTasks) {
				if (info.available) {
					foreach (var tool in Tools.GetAllAlive()) {
						if (info.toolName == tool.name) {
							if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces) {
								if (GlobalHint.destName == null) {
									GlobalHint.destName = sceneName;
								}
								Debug.Log("candidate "+sceneName+" have apply tool tasks");
								candidate = true;
								break;
							}
						}
					}
				}
			}

			if (candidate) {
				return candidate;
			}
		}


		if (li.ToolTasks.Count > 0) {
			foreach (var info in li.ToolTasks) {
				if (info.available) {
					if (GlobalHint.destName == null) {
						GlobalHint.destName = sceneName;
					}
					Debug.Log("candidate "+sceneName+" have find tool tasks");
					candidate = true;
					break;
				}
			}

			if (candidate) {
				return candidate;
			}
		}

		Debug.Log("scan mq for "+sceneName);

		if (CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName)) {
			foreach (var info in CurrentGHD.MiniQuestsInfo[sceneName]) {
				if (((bool)GameState.Get(info.readyStateName, false)) == info.readyStateValue) {
					if (GlobalHint.destName == null) {
						GlobalHint.destName = sceneName;
					}
					Debug.Log("candidate "+sceneName+" have miniquests");
					candidate = true;
					break;
				}
			}

			if (candidate) {
				return candidate;
			}
		}

		//Check zooms on current scene
		if (li.Zooms.Count > 0) {
			foreach (var info in li.Zooms) {
				if (info.available) {

					if (MapCandidate(info.zoomName) || IsSceneNeededVisit(info.zoomName)) {
						if (GlobalHint.destName == null) {
							GlobalHint.destName = sceneName;
						}
						candidate = true;
						break;
					}
				}
			}

			if (candidate) {
				return candidate;
			}
		}

		//Check portals on current scene
		if (li.Portals.Count > 0) {
			foreach (var info in li.Portals) {
				if (info.available) {
					if (info.levelName.Contains("_mg_") || info.levelName.Contains("_ho")) {
						//Если просто проверка кандидата вернула true, то все ок
						if (MapCandidate(info.levelName) || IsSceneNeededVisit(info.levelName)) {
							Debug.Log("map candidate "+sceneName+" have MG portals");
							candidate = true;
							break;
						}
					}
				}
			}
		}
		if (GetMGReadyState(sceneName) != null) {
			if (GetMGReadyState(sceneName).Value) {
				candidate = true;
				if (candidate) {
					return candidate;
				}
			}
		}

		return candidate;
	}

	/// <summary>
	/// Miniquests are checked before GetLevelInfo, so a miniquest hit returns without marking the
	/// scene as visited. After that it works like Candidate without the portal step, and its zoom
	/// recursion goes through Candidate.
	/// </summary>
	public static bool InventoryZoomCandidate(string sceneName)
	{
		Debug.Log("running candidate for "+sceneName);
		if (CurrentGHD.VisitedCandidates.Contains(sceneName)) {
			Debug.Log("returning false on start");
			return false;
		}

		bool candidate = false;

		Debug.Log("scan mq for "+sceneName);

		if (CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName)) {
			foreach (var info in CurrentGHD.MiniQuestsInfo[sceneName]) {
				if (((bool)GameState.Get(info.readyStateName, false)) == info.readyStateValue) {
					if (GlobalHint.destName == null) {
						GlobalHint.destName = sceneName;
					}
					Debug.Log("candidate "+sceneName+" have miniquests");
					candidate = true;
					break;
				}
			}

			if (candidate) {
				return candidate;
			}
		}

		LevelInfo li = GetLevelInfo(sceneName);

		if (li == null) {
			return candidate;
		}

		if (li.ApplyToolTasks.Count > 0) {
			foreach (var info in li.ApplyToolTasks) {
				if (info.available) {
					foreach (var tool in Tools.GetAllAlive()) {
						if (info.toolName == tool.name) {
							if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces) {
								if (GlobalHint.destName == null) {
									GlobalHint.destName = sceneName;
								}
								Debug.Log("candidate "+sceneName+" have apply tool tasks");
								candidate = true;
								break;
							}
						}
					}
				}
			}

			if (candidate) {
				return candidate;
			}
		}

		if (li.ToolTasks.Count > 0) {
			foreach (var info in li.ToolTasks) {
				if (info.available) {
					if (GlobalHint.destName == null) {
						GlobalHint.destName = sceneName;
					}
					Debug.Log("candidate "+sceneName+" have find tool tasks");
					candidate = true;
					break;
				}
			}

			if (candidate) {
				return candidate;
			}
		}

		//Check zooms on current scene
		if (li.Zooms.Count > 0) {
			foreach (var info in li.Zooms) {
				if (info.available) {

					if (Candidate(info.zoomName) || IsSceneNeededVisit(info.zoomName)) {
						if (GlobalHint.destName == null) {
							GlobalHint.destName = sceneName;
						}
						candidate = true;
						break;
					}
				}
			}

			if (candidate) {
				return candidate;
			}
		}



		return candidate;
	}

	/// <summary>
	/// Returns false while anything is still open: a visited or unknown scene, any available tool
	/// task, any miniquest list for the scene regardless of its states, an incomplete zoom not
	/// listed in MapScreen.fsZooms, or a minigame portal that is incomplete or ready to play.
	/// Because GetLevelInfo marks scenes as visited, a scene reached a second time in one run reads
	/// as incomplete.
	/// </summary>
	public static bool IsSceneComplete(string sceneName)
	{
		if (CurrentGHD.VisitedCandidates.Contains(sceneName)) {
			Debug.Log("FALSE: visited candidate - "+sceneName);
			return false;
		}

		LevelInfo li = GetLevelInfo(sceneName);

		if (li == null) {
			return false;
		}

		if (li.ApplyToolTasks.Count > 0) {
			foreach (var info in li.ApplyToolTasks) {
				if (info.available) {
					Debug.Log("FALSE: apply tool tasks - "+sceneName);
					return false;
				}
			}
		}

		if (li.ToolTasks.Count > 0) {
			foreach (var info in li.ToolTasks) {
				if (info.available) {
					Debug.Log("FALSE: tool tasks - "+sceneName);
					return false;
				}
			}
		}

		if (CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName)) {
			Debug.Log("FALSE: miniquest - "+sceneName);
			return false;
		}

		//Check zooms on current scene
		if (li.Zooms.Count > 0) {
			foreach (var info in li.Zooms) {
				if (info.available && !MapScreen.fsZooms.Contains(info.zoomName) && !IsSceneComplete(info.zoomName)) {
					Debug.Log("FALSE: zoom - "+info.zoomName+" on "+sceneName);
					return false;
				}
			}
		}

		//Check portals on current scene
		if (li.Portals.Count > 0) {
			foreach (var info in li.Portals) {
				if (info.available && info.levelName.Contains("_mg_")) {
					if (!IsSceneComplete(info.levelName)) {
						Debug.Log("FALSE: MG - "+sceneName);
						return false;
					}

					if (GetMGReadyState(info.levelName) != null) {
						if (GetMGReadyState(info.levelName).Value) {
							Debug.Log("FALSE: mg ready state - "+sceneName);
							return false;
						}
					}
		        }
		    }
		}

		return true;
	}

	/// <summary>
	/// Depth-first search for a path to destination. Zooms are followed only when GameState has
	/// "&lt;zoom&gt;_is_fs_zoom"; portals are followed whenever they are available. A zoom hit does
	/// not return early: the portal loop still runs, but it can never reset res to false.
	/// </summary>
	public static bool IsConnected(string sceneName, string destination)
	{
		Debug.Log("IsConnected ("+sceneName+" , "+destination+" )");
		if (CurrentGHD.VisitedCandidates.Contains(sceneName)) {
			Debug.Log("isconnected VISITED");
			return false;
		}

		Debug.Log("not visited, good!");
		bool res = false;
		LevelInfo li = GetLevelInfo(sceneName);

		if (li == null) {
			Debug.Log("no levelinfo for "+sceneName);
			return res;
		}

		//Check zooms on current scene
		if (li.Zooms.Count > 0) {
			Debug.Log("zooms count > 0!");
			foreach (var info in li.Zooms) {
				if (info.available && GameState.Has(info.zoomName+"_is_fs_zoom")) {
					Debug.Log("info available!");
					Debug.Log("info.zoomName = "+info.zoomName);
					if (info.zoomName == destination) {
						res = true;
						break;
					}

					if (IsConnected(info.zoomName, destination)) {
						res = true;
						break;
					}
				}
			}
		}

		//Check portals on current scene
		if (li.Portals.Count > 0) {
			Debug.Log("portals count > 0!");
			foreach (var info in li.Portals) {
				if (info.available) {
					Debug.Log("info available!");
					Debug.Log("info.levelname = "+info.levelName);
					if (info.levelName == destination) {
						res = true;
						break;
					}

					if (IsConnected(info.levelName, destination)) {
						res = true;
						break;
					}
				}
			}

			if (res) {
				return res;
			}
		}

		return res;
	}

	/// <summary>
	/// Walks the task tree depth-first. Each subtask with a trigger is recorded under the trigger's
	/// name, and counts as available when its trigger accepts the mouse and the task is not
	/// complete. Apply-tool tasks go to ApplyToolTasks together with their tool; find-tool, trigger
	/// and animated-trigger tasks all go to ToolTasks.
	/// </summary>
	private static void RegisterTask(LevelInfo sceneInfo, Task task)
	{
		if (task.subTasks.Count > 0) {
			foreach (var subtask in task.subTasks) {
				if (subtask is ApplyToolTask) {
					var applyToolTask = subtask as ApplyToolTask;
					// A subtask without a trigger is not recorded.
					if (applyToolTask.trigger) {
						sceneInfo.RegisterApplyToolTask(applyToolTask.trigger.name, applyToolTask.toolName, !applyToolTask.trigger.ignoreMouse && !applyToolTask.complete);
					}
				}
				if (subtask is FindToolTask) {
					var findToolTask = subtask as FindToolTask;
					if (findToolTask.trigger) {
						sceneInfo.RegisterToolTask(findToolTask.trigger.name, !findToolTask.trigger.ignoreMouse && !findToolTask.complete);
					}
				}
				if (subtask is TriggerTask) {
					var triggerTask = subtask as TriggerTask;
					if (triggerTask.trigger) {
						sceneInfo.RegisterToolTask(triggerTask.trigger.name, !triggerTask.trigger.ignoreMouse && !triggerTask.complete);
					}
				}
				if (subtask is AnimatedTriggerTask) {
					var animatedTriggerTask = subtask as AnimatedTriggerTask;
					if (animatedTriggerTask.trigger) {
						sceneInfo.RegisterToolTask(animatedTriggerTask.trigger.name, !animatedTriggerTask.trigger.ignoreMouse && !animatedTriggerTask.complete);
					}
				}
				// Recurses into every subtask, whether or not it matched a type above, so deeper
				// nested tasks are recorded too.
				RegisterTask(sceneInfo, subtask);
			}
		}
	}

	/// <summary>
	/// Portal keys containing "_zoom_" become zooms and all other keys become portals. The value's
	/// name is stored as the zone, and availability is !ignoreMouse.
	/// </summary>
	private static LevelInfo CollectLevelInfo(Scene currentScene)
	{
		LevelInfo levelInfo = new LevelInfo();
		RegisterTask(levelInfo, currentScene.globalTask);

		var portals = currentScene.portals;
		foreach (var item in portals) {
			if (item.Key.Contains("_zoom_")) {
				levelInfo.RegisterZoom(item.Key, item.Value.name, !item.Value.ignoreMouse);
			} else {
				levelInfo.RegisterPortal(item.Key, item.Value.name, !item.Value.ignoreMouse);
			}
		}
		return levelInfo;
	}

	/// <summary>
	/// Each call replaces the scene's whole LevelInfo rather than merging, so the record reflects
	/// the scene at that moment. Minigame scenes also store their readyToPlay value.
	/// </summary>
	public static void RewriteGameInfo(Scene currentScene)
	{
		if (Available) {
			if (!CurrentGHD.GameInfo.ContainsKey(currentScene.gameObject.name)) {
				CurrentGHD.GameInfo.Add(currentScene.gameObject.name, CollectLevelInfo(currentScene));
				ShowLogIfNeeded("+add levelinfo "+currentScene.gameObject.name);
			} else {
				CurrentGHD.GameInfo[currentScene.gameObject.name] = CollectLevelInfo(currentScene);
				ShowLogIfNeeded("*rewrite levelinfo "+currentScene.gameObject.name);
			}

			if (currentScene is MinigameScene) {
				if (!CurrentGHD.MGReadyStatesInfo.ContainsKey(currentScene.gameObject.name)) {
					CurrentGHD.MGReadyStatesInfo.Add(currentScene.gameObject.name, (currentScene as MinigameScene).readyToPlay);
					ShowLogIfNeeded("+add minigame ready state "+currentScene.gameObject.name);
				} else {
					CurrentGHD.MGReadyStatesInfo[currentScene.gameObject.name] = (currentScene as MinigameScene).readyToPlay;
					ShowLogIfNeeded("*rewrite minigame ready state "+currentScene.gameObject.name);
				}
			}
		}
	}
}

/// <summary>
/// One scene's open items. The Register methods append without checking for duplicates. The
/// constructor creates all four lists, and their fields have no setters, so readers never get null
/// lists.
/// </summary>
public class LevelInfo
{
	private List<ApplyToolTasksInfo> m_applyToolTasks;
	public List<ApplyToolTasksInfo> ApplyToolTasks
	{
		get {return m_applyToolTasks;}
	}

	private List<ToolTasksInfo> m_toolTasks;
	public List<ToolTasksInfo> ToolTasks
	{
		get {return m_toolTasks;}
	}

	private List<ZoomsInfo> m_zooms;
	public List<ZoomsInfo> Zooms
	{
		get {return m_zooms;}
	}

	private List<PortalsInfo> m_portals;
	public List<PortalsInfo> Portals
	{
		get {return m_portals;}
	}

	public LevelInfo()
	{
		m_applyToolTasks = new List<ApplyToolTasksInfo>();
		m_toolTasks = new List<ToolTasksInfo>();
		m_zooms = new List<ZoomsInfo>();
		m_portals = new List<PortalsInfo>();
	}

	public void RegisterApplyToolTask(string zoneName, string toolName, bool available)
	{
		ApplyToolTasksInfo info;
		info = new ApplyToolTasksInfo();
		info.zoneName = zoneName;
		info.toolName = toolName;
		info.available = available;
		m_applyToolTasks.Add(info);
	}

	public void RegisterToolTask(string zoneName, bool available)
	{
		ToolTasksInfo info;
		info = new ToolTasksInfo();
		info.zoneName = zoneName;
		info.available = available;
		m_toolTasks.Add(info);
	}

	public void RegisterZoom(string zoomName, string zoneName, bool available)
	{
		ZoomsInfo info;
		info = new ZoomsInfo();
		info.zoomName = zoomName;
		info.zoneName = zoneName;
		info.available = available;
		m_zooms.Add(info);
	}

	public void RegisterPortal(string levelName, string zoneName, bool available)
	{
		PortalsInfo info;
		info = new PortalsInfo();
		info.levelName = levelName;
		info.zoneName = zoneName;
		info.available = available;
		m_portals.Add(info);
	}

}
