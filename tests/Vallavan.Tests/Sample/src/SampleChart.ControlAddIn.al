controladdin "Sample Chart"
{
    Scripts = 'scripts/chart.js';
    RequestedHeight = 300;

    event Ready();
    procedure Render(Data: JsonObject);
}
