/*
 * Exponential smoothing. IIR blends each sample in with a fixed memory factor. TimedIIR works out
 * the factor from the game time since its last push, so the weight of older data halves every
 * halflife seconds.
 */
using System;

namespace Filters {
  public class IIR: Filter {
    double accum, factor;
    
    public IIR(double memoryfactor): this(0, memoryfactor) {}
    
    public IIR(double init, double memoryfactor) {
      this.accum = init;
      this.factor = memoryfactor;
    }
    
    public void push(double datum) {
      // For example, with factor 0.75, accum 0 and a pushed 8, the result is 0*0.75 + 8*0.25 = 2.
      this.accum = this.accum * this.factor + datum * (1 - this.factor);
    }
    
    public double get() {
      return this.accum;
    }
    
    public void reset(double init) {
      this.accum = init;
    }
  }
  
  public class TimedIIR: Filter {
    double accum, halflife, lastTime;
    
    public TimedIIR(double halflife): this(0, halflife) {}
    
    public TimedIIR(double init, double halflife) {
      this.accum = init;
      this.halflife = halflife;
      // Starting at negative infinity makes the first push's factor 0.5 to the power of infinity,
      // which is 0, so the first sample replaces init entirely.
      this.lastTime = Double.NegativeInfinity;
    }
    
    public void push(double datum) {
      double now = UnityEngine.Time.time;
      double factor = Math.Pow(0.5, (now - this.lastTime) / this.halflife);
      this.lastTime = now;
      this.accum = this.accum * factor + datum * (1 - factor);
    }
    
    public double get() {
      return this.accum;
    }
    
    public void reset(double init) {
      this.accum = init;
    }
  }
}
