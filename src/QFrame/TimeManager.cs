/*
 * Runs named countdown timers on Unity's frame loop. Tasks are added to a list, and each Update
 * subtracts the frame time from every task. A task whose delay reaches zero fires its callback and
 * is then either rearmed from TimeDelayOnly or removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QFrame
{

    public class TimeManager : MonoSingleton<TimeManager>
    {
        // 存储计时器关联的任务
        private List<TimeTask> taskList = new List<TimeTask>();

        /// <summary>
        /// 构造方法
        /// </summary>
        public TimeManager()
        {
        }

        /// <summary>
        /// 添加计时任务
        /// </summary>
        /// <param name="timeName">计时任务名</param>
        /// <param name="timeDelay">计时时间</param>
        /// <param name="repeat">是否重复 true:重新开始任务 false:关闭任务</param>
        /// <param name="timeTaskCallback">计时结束执行操作</param>
        public void AddTimeTask(string timeName, float timeDelay, bool repeat, TimeTaskDelegate timeTaskCallback)
        {
            AddTimeTask(new TimeTask(timeName, timeDelay, repeat, timeTaskCallback));
        }

        /// <summary>
        /// 添加计时任务
        /// </summary>
        /// <param name="timeTask"></param>
        public void AddTimeTask(TimeTask timeTask)
        {
            // A task already in the list, or null, is ignored, so adding the same task again never
            // makes it tick twice per frame.
            if (taskList.Contains(timeTask) || timeTask == null)
            {
                return;
            }
            taskList.Add(timeTask);
        }

        /// <summary>
        /// 移除计时器
        /// </summary>
        /// <param name="timeName">计时任务名</param>
        /// <returns></returns>
        public bool RemoveTimeTask(string timeName)
        {
            if (string.IsNullOrEmpty(timeName))
            {
                return false;
            }
            TimeTask timeTask = null;
            // Only the first task with a matching name is removed; other tasks sharing that name
            // stay.
            for (int i = 0; i < taskList.Count; i++)
            {
                TimeTask curTask = taskList[i];
                if (curTask.timeName == timeName)
                {
                    timeTask = curTask;
                    break;
                }
            }
            if (timeTask != null)
            {
                return taskList.Remove(timeTask);
            }
            return false;
        }

        /// <summary>
        /// 计时器心跳
        /// </summary>
        private void Update()
        {
            Tick();
        }

        /// <summary>
        /// 计时
        /// </summary>
        private void Tick()
        {
            if (taskList == null)
            {
                return;
            }
            for (int i = 0; i < taskList.Count; i++)
            {
                var task = taskList[i];
                // Example: a delay of 1 with 0.3 s frames goes 0.7, 0.4, 0.1, -0.2 and fires on
                // the fourth frame. A repeating task then resets to the full TimeDelayOnly,
                // dropping the 0.2 overshoot.
                task.TimeDelay -= Time.deltaTime;
                if (task.TimeDelay <= 0)
                {
                    task.timeTaskCallBack();

                    if (task.Repeat)
                    {
                        task.TimeDelay = task.TimeDelayOnly;
                    }
                    else if (taskList.Remove(task))
                    {
                        // Stepping back one index after a removal keeps the loop from skipping the
                        // task that shifted into this slot, e.g. removing index 0 of [A,B] makes B
                        // index 0 on the next pass.
                        i--;
                    }
                }
            }
        }
    }

}
