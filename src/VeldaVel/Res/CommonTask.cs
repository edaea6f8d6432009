/*
 * CommonTaskDriver is a MonoBehaviour that drives the per-frame work from its Update and
 * LateUpdate. Update steps, in order, the idle queue, timers, async log output, effects, little
 * tasks, the registered CommonTasks, and then the scene and camera controllers. LateUpdate runs
 * resource management, the camera LateUpdate and then each CommonTask.LateUpdate. Start sets the
 * static It and keeps the object across scene loads, and OnLevelWasLoaded is forwarded to
 * ResourcesMgr.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VeldaVel.Res
{
    //--公共任务Driver
    public class CommonTask
    {
        public virtual void Update()
        {
        }

        public virtual void LateUpdate()
        {
        }
    }

    public class CommonTaskDriver : MonoBehaviour
    {
        public static CommonTaskDriver It;
        // Use this for initialization
        void Start()
        {
            // It stays null until Start has run, so callers that reach it earlier get null.
            It = this;
            DontDestroyOnLoad(gameObject);
        }

        private List<CommonTask> _tasks = new List<CommonTask>();
        private int _checkUnloadTick = 0;

        // Update is called once per frame
        void Update()
        {
            //Idle
            IdleTaskMgr.It.ProcessOneStep();

            //Timer
            VeldaVel.Manager.TimerManager.Instance.expire();

            //GetLog
            GetAsyncLog();

            //特效管理
            VeldaVel.Struct.Singleton<EffectManager>.It.Update();

            //小游戏
            VeldaVel.Struct.Singleton<LittleTaskMgr>.It.Update();

            Task_Update();

            VeldaVel.Struct.Singleton<VeldaVel.Scene.SceneController>.It.Update();
            VeldaVel.Struct.Singleton<VeldaVel.MyCamera.CameraMgr>.It.Update();
        }

        void LateUpdate()
        {
            UpdateRes();

            //振动管理
            VeldaVel.Struct.Singleton<VeldaVel.MyCamera.CameraMgr>.It.LateUpdate();

            Task_LateUpdate();
        }

        private void UpdateRes()
        {
            ResourcesMgr.It.Update();
        }

        void OnLevelWasLoaded(int level)
        {
            ResourcesMgr.It.OnLevelWasLoaded();
        }

        private void GetAsyncLog()
        {
            string logStr = "";
            // Loops while Output returns true, printing each string it fills in.
            while (VeldaVel.Manager.AsyncLogManager.It.Output(ref logStr))
            {
                VeldaVel.Log.Log.Network.Print(logStr);
            }
        }

        public void AddTask(CommonTask task)
        {
            _tasks.Add(task);
        }

        private void Task_Update()
        {
            if (_tasks.Count == 0)
                return;

            //warning:task.update->add new task
            for (int i = 0; i < _tasks.Count; ++i)
            {
                _tasks[i].Update();
            }
        }

        private void Task_LateUpdate()
        {
            if (_tasks.Count == 0)
                return;

            //warning:task.update->add new task
            for (int i = 0; i < _tasks.Count; ++i)
            {
                _tasks[i].LateUpdate();
            }
        }
    }
}
