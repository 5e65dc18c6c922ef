<!DOCTYPE html><html><head><meta charset="utf-8"><title>Wizz RSS Forum</title></head><body><h1>Wizz RSS Forum</h1></body></html>
