<!DOCTYPE html>
<html>
<head><meta charset="utf-8"><title>Weather</title></head>
<body><h1>Weather</h1><p>Mild and partly cloudy, 18&deg;C.</p></body>
</html>
