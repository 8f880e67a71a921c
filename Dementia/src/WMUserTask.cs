/*
 * Represents one user's instance of a task, serialized with Json.NET under the JsonProperty names,
 * while the answer scratch fields and the loaded task data stay out of JSON. LoadTask fetches the
 * task once through WMService. For a group task it also loads the research's other tasks, sorted
 * by Order, as sub-tasks. WMTaskIndex then walks those sub-tasks: Task returns the current one,
 * Next/PreviousSubTask move the index, and SetCompleted records each finished sub-task in the
 * comma-separated CompletedTasks. The whole task is marked completed only once every slot is
 * filled. GetRealEndTime derives a deadline either from the task's duration or from the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Dementia
{
  //***********************************************************************************
  /// <summary>
  /// class for UserTask
  /// </summary>
  public class WMUserTask
  {
    /// <summary>
    /// Top-level task cached by LoadTask; it stays null until LoadTask runs, and GetRealEndTime
    /// returns MinValue until then.
    /// </summary>
    [JsonIgnoreAttribute]
    private WMTask _Task;


    /// <summary>
    /// The Tmp fields hold answer and timing state in memory only; Result and Started expose some
    /// of them under other names.
    /// </summary>
    [JsonIgnoreAttribute]
    public float TmpFloatAnswer;

    [JsonIgnoreAttribute]
    public int TmpIntAnswer;

    [JsonIgnoreAttribute]
    public bool TmpIsCorrect;

    [JsonIgnoreAttribute]
    public string TmpCompareAnswer = string.Empty;

    [JsonIgnoreAttribute]
    public string TmpAnswer = string.Empty;


    [JsonIgnoreAttribute]
    public DateTime TmpTimeTaskStart;
	
    [JsonIgnoreAttribute]
    public DateTime TmpTimeTaskFirstAnswered;

    [JsonIgnoreAttribute]
    public DateTime TmpTimeTaskLastAnswered;

    [JsonIgnoreAttribute]
    public DateTime TmpTimeTaskSubmit;


    /// <summary>
    /// Set only in LoadTask, by a case-sensitive comparison of the task type with "group".
    /// </summary>
    [JsonIgnoreAttribute]
    private bool _TaskIsGroup; //groep taak?

    /// <summary>
    /// Cached result of GetSubTasksCompleted, refreshed in LoadTask and SetCompleted, and read by
    /// IsCompleted.
    /// </summary>
    [JsonIgnoreAttribute]
    private bool _SubTasksCompleted; //subtaken klaar

    /// <summary>
    /// Sorted by Order; a position in this list matches both WMTaskIndex and the entry at the same
    /// position in CompletedTasks.
    /// </summary>
    [JsonIgnoreAttribute]
    private List<WMTask> _SubTasks = new List<WMTask>(); //subtaken

    private WMSubscription _Subscription;

    /// <summary>
    /// constructor
    /// </summary>
    public WMUserTask()
    {
      // MinValue marks "not yet" for completion and acceptance; Json.NET overwrites these defaults
      // when the JSON carries the values.
      CompletionDate = DateTime.MinValue;
      CompletionRatio = 0;
      CreateDate = DateTime.Now;
      AcceptDate = DateTime.MinValue;
      WMQuestionId = string.Empty;
      WMTaskIndex = 0;
    }


    public string Id { //primary key
      get;
      set;
    }

    [JsonProperty("wmuserid")]
    public string WMUserId {  //foreignkey
      get;
      set;
    }

    [JsonProperty("wmsubscriptionid")]
    public string WMSubscriptionId {  //foreignkey
      get;
      set;
    }

    [JsonProperty("wmquestionid")]
    public string WMQuestionId {  //foreignkey
      get;
      set;
    }

    [JsonProperty("wmtaskid")]
    public string WMTaskId { //foreignkey
      get;
      set;
    }

    [JsonProperty("completiondate")]
    public DateTime CompletionDate { //alleen 0 /null ingevuld als de taak nog open staat
      get;
      set;   //zie ook  Completed 
    }

    [JsonProperty("completionratio")]
    public int CompletionRatio { //0..100
      get;
      set;
    }

    [JsonProperty("createdate")]
    public DateTime CreateDate { //ingevuld wanneer de taak door de scheduler HC wordt aangemaakt
      get;
      set;
    }

    [JsonProperty("acceptdate")]
    public DateTime AcceptDate { //wanneer de HC het icoon van de taak acepteert
      get;
      set;
    }

    [JsonProperty("title")]
    public string Title {
      get;
      set;
    }

    [JsonProperty("completed")]
    public bool Completed {
      get;
      set;
    }

    [JsonProperty("wmtaskindex")]
    public int WMTaskIndex { //actieve index voor groep
      get;
      set;
    }

    [JsonProperty("completedtasks")]
    public string CompletedTasks { //kommagescheiden, per subtaak id + datum of leeg
      get;
      set;
    }

    [JsonProperty("state")]
    public string State { //eventueel een toestand, niet ingevuld betekent niet afgebroken
      get;
      set;
    }

    [JsonIgnoreAttribute]
    public bool Cancelled {
      // Any non-empty State counts as cancelled, including "missed"; setting false leaves State
      // unchanged.
      get { return !string.IsNullOrEmpty(State); }
      set { if(value) {State = "canceled";} }
    }

    [JsonIgnoreAttribute]
    public bool Missed {
      get { return State == "missed"; }
      // Setting false is a no-op, as with Cancelled.
      set { if(value) {State = "missed";} }
    }

    public bool IsGroupTask {
      get { return _TaskIsGroup; }
    }

    public int Progress {
      get { return WMTaskIndex; }
    }

    public int SubTaskCount {
      get { return _SubTasks.Count; }
    }

    public string ProgressStr {
      // Uses integer division: index 1 of 3 sub-tasks gives 100/3 = "33%", and the last index 2
      // gives "66%". The text is empty when there are no sub-tasks.
      get { return SubTaskCount > 0 ? string.Format("{0}%", WMTaskIndex * 100 / SubTaskCount) : string.Empty; }
    }

    //dummy taak?
    public bool IsDummyTask { get { return _Task != null ? string.Compare(_Task.Type, "dummy", true) == 0 : false; } }
   
    /// <summary>
    /// Does nothing once _Task is set, and returns true in every path.
    /// </summary>
    public async Task<bool> LoadTask()
    {
      if(_Task == null) {
        _Task = await WMService.Instance.GetTask(WMTaskId);
        // Task still returns _Task here, because _TaskIsGroup is false until this assignment
        // completes.
        _TaskIsGroup = string.Compare(Task.Type, "group") == 0;
        if(_TaskIsGroup) {
            _SubTasks = await WMService.Instance.GetResearchTasks(_Task.WMResearchId);
            WMTask taskToRemove = null;
            foreach(WMTask t in _SubTasks) {
              // Removes the group task itself by Id so it is not listed as its own sub-task.
              if(t.Id == _Task.Id) {
                taskToRemove = t;
                break;
              }
            }
            if (taskToRemove!=null)
            _SubTasks.Remove(taskToRemove);
            // Sorts ascending by Order; List.Sort is not stable, so tasks with equal Order may
            // come out in any relative order.
            _SubTasks.Sort((t1, t2) =>
                      {
                        if(t1.Order < t2.Order) return -1;
                        if(t1.Order > t2.Order) return 1;
                        return 0;
                      }
            );
        }
        else {
          // For a plain task, the empty list and zero index make Task return _Task and ProgressStr
          // return empty.
          _SubTasks.Clear();
          WMTaskIndex = 0;
        }

        _SubTasksCompleted = GetSubTasksCompleted();
      }
      return true;
    }

    public WMTask Task {
      // Falls back to the top-level task when the index is past the end of the sub-task list.
      get { return _TaskIsGroup && WMTaskIndex < _SubTasks.Count ? _SubTasks[WMTaskIndex] : _Task; }
    }

    public WMSubscription Subscription {
      get {
        // Loaded synchronously on first access; a null result is fetched again on the next access.
        if (_Subscription == null) {
          _Subscription = WMService.Instance.GetSubscription(WMSubscriptionId);
        }

        return _Subscription;
      }
    }


    public DateTime GetRealEndTime() {
      if(_Task != null) {
        // A negative duration takes the end from elsewhere. For start type "dummy" it adds the
        // research's Duration seconds to ModelData.ClearTimeDate(now). Otherwise it adds the
        // subscription EndTime's time of day, so 17:30 adds 63000 seconds.
        if(_Task.Duration < 0) { //dus subscripton
          if(_Task.StartType == "dummy") {
            return ModelData.ClearTimeDate(DateTime.Now).AddSeconds(Subscription.Research.Duration);
          }
          else {
            DateTime dt = ModelData.ClearTimeDate(DateTime.Now);
            return dt.AddSeconds(Subscription.EndTime.TimeOfDay.TotalSeconds);
          }
        }
        else { return CreateDate.AddSeconds(Task.Duration); }
      }
      return DateTime.MinValue;
    }

    public bool NextSubTask() {
      // With no sub-tasks, Count - 1 is -1, so index 0 already fails and nothing moves.
      if(WMTaskIndex >= _SubTasks.Count - 1) {
        return false;
      }
      WMTaskIndex++;
      return true;
    }

    public bool PreviousSubTask() {
      if(WMTaskIndex == 0) {
        return false;
      }
      WMTaskIndex--;
      return true;
    }

    public bool IsLastSubTask {
      // Counts as the last sub-task when there are no sub-tasks.
      get { return _SubTasks.Count > 0 ? WMTaskIndex == _SubTasks.Count - 1 : true; }
    }

    public void SetCompleted(bool pCompleted, DateTime pDate) {
      if(_TaskIsGroup) {
        List<string> sl = new List<string>();
        // With no stored string, it starts with one empty slot per sub-task.
        if(string.IsNullOrEmpty(CompletedTasks)) {
          for(int ii = 0; ii < _SubTasks.Count; ii++) {
            sl.Add(string.Empty);
          }

        }
        else {
          sl = new List<string>(CompletedTasks.Split(','));
        }
        if(pCompleted) {
          // Only the slot at the current index is filled; passing false rewrites the string
          // without changing any slot.
          sl[WMTaskIndex] = _SubTasks[WMTaskIndex].Id + pDate.ToString("yyyy-MM-dd H:mm:ss"); //date time format
        }

        CompletedTasks = string.Empty;
        string s = string.Empty;
        // Rebuilds exactly one comma-separated entry per sub-task, leaving nothing between commas
        // for empty slots.
        for(int ii = 0; ii < _SubTasks.Count; ii++) {
          if(string.IsNullOrEmpty(sl[ii])) {
            CompletedTasks = CompletedTasks + s + string.Empty;
          }
          else {
            CompletedTasks = CompletedTasks + s + sl[ii];
          }
          s = ",";
        }

        _SubTasksCompleted = GetSubTasksCompleted();
        // While any slot is empty, it advances to the next sub-task and leaves Completed and
        // CompletionDate untouched. Once all slots are filled, the whole task is marked completed.
        if(!_SubTasksCompleted) {
          NextSubTask();
          return;
        }
        else pCompleted = true;
      }

      // pDate acts only as a gate: any date after year 2 stamps the current time, while MinValue
      // leaves CompletionDate as it was.
      if(pDate > DateTime.MinValue.AddYears(1)) {
        CompletionDate = DateTime.Now;
      }
      Completed = pCompleted;
    }

    // Other names the answer code uses for the fields above.
    [JsonIgnoreAttribute]
    public string ExerciseId { get { return WMTaskId; } }
    [JsonIgnoreAttribute]
    public string QuestionId { get { return WMQuestionId; } }
    [JsonIgnoreAttribute]
    public string Result { get { return TmpAnswer; } }
    /// <summary>
    /// TmpTimeTaskStart in ticks.
    /// </summary>
    [JsonIgnoreAttribute]
    public long Started { get { return TmpTimeTaskStart.Ticks; } }

    public bool IsCompleted {
      // Lets a group count as done from its sub-task slots even when Completed was never set.
      get { return Completed || _SubTasksCompleted; } //subtaken klaar?
    }


    /// <summary>
    /// Returns true only for a group whose CompletedTasks has exactly one non-empty entry per
    /// loaded sub-task. A count mismatch, any empty entry, or a non-group task gives false.
    /// </summary>
    private bool GetSubTasksCompleted() {
      if(_TaskIsGroup) {
        List<string> sl = new List<string>();
        if(string.IsNullOrEmpty(CompletedTasks)) {
          return false;
        }
        else {
          sl = new List<string>(CompletedTasks.Split(','));
          if(sl.Count != _SubTasks.Count) {
            return false;
          }
          else {
            for(int ii = 0; ii < sl.Count; ii++) {
              if(string.IsNullOrEmpty(sl[ii])) {
                return false;
              }
            }
            return true;
          }
        }
      }
      else {
        return false;
      }
    }


  }
}
