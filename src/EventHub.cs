/*
 * Adapts a chart-specific handler to the ActionHandler base, whose callback receives a Renderer2;
 * Dispatch casts that renderer to Chart before it calls the stored handler.
 */
using System;

internal sealed class EventHub<T> : ActionHandler<T> where T : ChartEventArgs
{
    public EventHub(Action<Chart, ChartController, T> handler) : base(new Callbacks { handler = handler }.Dispatch)
    {
    }

    private sealed class Callbacks
    {
        public Action<Chart, ChartController, T> handler;

        internal void Dispatch(Renderer2 renderer, ChartController controller, T args)
        {
            handler((Chart)renderer, controller, args);
        }
    }
}
