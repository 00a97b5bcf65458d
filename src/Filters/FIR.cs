/*
 * Moving-average filters. FIR averages the last length samples. TimedFIR sums the samples pushed
 * within the last duration seconds of game time and divides by duration. WeightedFIR integrates
 * the samples as a piecewise-linear signal over that window. Each filter drops expired samples in
 * both push and get, so get reflects the window at the moment it is called.
 */
using System.Collections.Generic;

namespace Filters {
  public class FIR: Filter {
    int length;
    Queue<double> points;
 
    public FIR(int length) {
      this.length = length;
      this.points = new Queue<double>();
    }
 
    public void push(double datum) {
      this.points.Enqueue(datum);
      // Trimming after the enqueue keeps at most length samples; for example, with length 3,
      // pushes of 1, 2, 3 and 4 leave 2, 3, 4, and get returns 3.
      while(this.points.Count > this.length)
        this.points.Dequeue();
    }
    
    public double get() {
      while(this.points.Count > this.length)
        this.points.Dequeue();
    
      double sum = 0;
      foreach(double d in this.points)
        sum += d;
        
      // With no samples this is 0/0 in double arithmetic, which gives NaN.
      return sum / this.points.Count;
    }
    
    public void reset(double init) {
      this.points.Clear();
    }
  }
  
  public class TimedFIR: Filter {
    double duration;
    Queue<KeyValuePair<double, double>> points;
 
    public TimedFIR(double duration) {
      this.duration = duration;
      this.points = new Queue<KeyValuePair<double, double>>();
    }
 
    public void push(double datum) {
      double now = UnityEngine.Time.time;
      this.points.Enqueue(new KeyValuePair<double, double>(now, datum));
      while(this.points.Count > 0 && now - this.points.Peek().Key > this.duration)
        this.points.Dequeue();
    }
    
    public double get() {
      double now = UnityEngine.Time.time;
      while(this.points.Count > 0 && now - this.points.Peek().Key > this.duration)
        this.points.Dequeue();
    
      double sum = 0;
      foreach(KeyValuePair<double, double> d in this.points)
        sum += d.Value;
        
      // The sum is divided by the window length, not the sample count; for example, samples 2 and
      // 4 in a 2 s window give 6/2 = 3.
      return sum / this.duration;
    }
    
    public void reset(double init) {
      this.points.Clear();
    }
  }
  
  public class WeightedFIR: Filter {
    double init, duration;
    Queue<KeyValuePair<double,double>> points;
    
    public WeightedFIR(double duration): this(0, duration) {}
    
    public WeightedFIR(double init, double duration) {
      this.init = init;
      this.duration = duration;
      this.points = new Queue<KeyValuePair<double,double>>();
    }
    
    public void push(double datum) {
      this.points.Enqueue(new KeyValuePair<double,double>(UnityEngine.Time.time, datum));
      double now = UnityEngine.Time.time;
      // Each expired sample becomes init, the value taken to hold at the start of the window.
      while(this.points.Count > 0 && now - this.points.Peek().Key > this.duration)
        this.init = this.points.Dequeue().Value;
    }
    
    public double get() {
      double now = UnityEngine.Time.time;
      while(this.points.Count > 0 && now - this.points.Peek().Key > this.duration)
        this.init = this.points.Dequeue().Value;
      // With nothing left in the window, the last expired or reset value is returned and no
      // division happens.
      if(this.points.Count == 0) return this.init;
      
      double sum = 0;
      // The window starts at now - duration with value init. Each step adds the trapezoid between
      // two neighbouring samples, and the last sample is held flat until now. For example, with
      // duration 2, init 0 and a value 4 pushed 1 s ago: (0+4)/2*1 + 4*1 = 6, and 6/2 = 3.
      KeyValuePair<double,double> prev = new KeyValuePair<double,double>(now- this.duration, this.init);
      foreach(KeyValuePair<double,double> cur in this.points) {
        double avg = (cur.Value + prev.Value) / 2.0;
        sum += avg * (cur.Key - prev.Key);
        prev = cur;
      }
      sum += prev.Value * (now - prev.Key);
      
      return sum / this.duration;
    }
    
    public void reset(double init) {
      this.init = init;
      this.points.Clear();
    }
  }
}
